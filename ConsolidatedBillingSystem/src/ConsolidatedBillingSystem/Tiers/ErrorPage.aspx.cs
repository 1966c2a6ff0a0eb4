/*
 * Page with an empty load handler whose two properties give the markup a logo and favicon path
 * under StatesImg for the session's institution code.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using Zaldetor.DataAccess.Utils;
using Serilog;

namespace ConsolidatedBillingSystem.Tiers
{
    public class ErrorPage : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected string InslogintImg
        {
            get
            {
                // string.Format writes a missing session code as empty text, giving
                // StatesImg//logo.png.
                var imgStateID = string.Format("StatesImg/{0}/logo.png", Session["InstitutionCode"]);
                return imgStateID;
            }
        }

        protected string InstImgIco
        {
            get
            {
                var imgStateID = string.Format("StatesImg/{0}/favicon.ico", Session["InstitutionCode"]);
                return imgStateID;
            }
        }
    }
}
