namespace ConsolidatedBillingSystem.Tiers
{
    public partial class RegistrationPage
    {
        protected global::System.Web.UI.WebControls.Button BtnTriggerMsg;

        protected global::System.Web.UI.WebControls.Label lblBadMessage;

        protected global::System.Web.UI.WebControls.Label LblGudMsg;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl form1;

        protected global::System.Web.UI.WebControls.DropDownList ddlselecttype;

        protected global::System.Web.UI.WebControls.Panel PhPhoneNo;

        protected global::System.Web.UI.WebControls.Panel PhCacNo;

        protected global::System.Web.UI.WebControls.Button BtnSearchCAC;

        protected global::System.Web.UI.WebControls.Panel PhIndividualInfo;

        protected global::System.Web.UI.WebControls.Panel PhIncorporatedInfo;

        protected global::System.Web.UI.WebControls.Panel PhAdhoc;

        protected global::System.Web.UI.WebControls.Panel PhSubmitBtn;
    }
}
