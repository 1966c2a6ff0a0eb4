/*
 * Code-behind for a Web Forms page whose load handler is empty, so only the markup renders.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace ConsolidatedBillingSystem.Boss
{
    public partial class ButtonRoll : System.Web.UI.Page
    {
        #region Property
        protected void Page_Load(object sender, EventArgs e)
        {

        }
        #endregion
    }
}
