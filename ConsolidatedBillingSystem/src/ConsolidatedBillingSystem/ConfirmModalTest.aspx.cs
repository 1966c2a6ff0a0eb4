/*
 * Each button handler registers a startup script that the browser runs when the returned page
 * loads, opening a popup; the first handler also sets a confirmation label.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ConsolidatedBillingSystem
{
    public class ConfirmModalTest : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Button Btnbulk;
        protected System.Web.UI.WebControls.Label lblMessage;
        protected System.Web.UI.WebControls.Button Button1;

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void Btnbulk_OnClick(object sender, EventArgs e)
        {
            ClientScript.RegisterStartupScript(this.GetType(), "alert", "ShowPopup();", true);
            lblMessage.Text = "Your Registration is done successfully. Our team will contact you shotly";
        }

        protected void Button1_OnClick(object sender, EventArgs e)
        {
            // ScriptManager's registration is also sent on partial UpdatePanel postbacks, which
            // ClientScript registrations are not.
            ScriptManager.RegisterStartupScript(this, GetType(), "Pop", "openModal();", true);
        }
    }
}
