/*
 * Page code that only exposes two relative image paths, a logo and a favicon, built from the
 * InstitutionCode session value; Page_Load does nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ConsolidatedBillingSystem.Tiers
{
    public class AccessDenied : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected string InslogintImg
        {
            get
            {
                // The session value is placed as a folder name, so code 12 gives
                // StatesImg/12/logo.png.
                var CountyCode = string.Format("StatesImg/{0}/logo.png", Session["InstitutionCode"]);
                return CountyCode;
            }
        }

        protected string InstImgIco
        {
            get
            {
                var CountyCode = string.Format("StatesImg/{0}/favicon.ico", Session["InstitutionCode"]);
                return CountyCode;
            }
        }
    }
}
