namespace ConsolidatedBillingSystem.Tiers
{
    public partial class EditUpdatePayerDetails
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Form1;

        protected global::System.Web.UI.WebControls.Label LblUserName;

        protected global::System.Web.UI.WebControls.Label LlbModuleID;

        protected global::System.Web.UI.WebControls.Label LblMsg;

        protected global::System.Web.UI.WebControls.TextBox txtPayerUtin;

        protected global::System.Web.UI.WebControls.Button btnSearch;

        protected global::System.Web.UI.WebControls.Panel PhPayerEdited;

        protected global::System.Web.UI.WebControls.TextBox txtSalutation;

        protected global::System.Web.UI.WebControls.TextBox txtPayerName;

        protected global::System.Web.UI.WebControls.TextBox txtAddress;

        protected global::System.Web.UI.WebControls.TextBox txtPhone;

        protected global::System.Web.UI.WebControls.TextBox txtEmail;

        protected global::System.Web.UI.WebControls.DropDownList DdlLga;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton BtnUpdate;

        protected global::System.Web.UI.WebControls.Button BtnUpdates;

        protected global::System.Web.UI.WebControls.Label lblName;

        protected global::System.Web.UI.WebControls.Label lblAddress;

        protected global::System.Web.UI.WebControls.Label lblTelephones;

        protected global::System.Web.UI.WebControls.Label lblEmail;

        protected global::System.Web.UI.WebControls.Label lblLgaName;

        protected global::System.Web.UI.WebControls.Label lblLgaId;

        protected global::System.Web.UI.WebControls.Label lblBadMessage;

        protected global::System.Web.UI.WebControls.Label LblGudMsg;
    }
}
