namespace ConsolidatedBillingSystem.Tiers
{
    public partial class ViewAllHarmonized
    {
        protected global::System.Web.UI.WebControls.Label lblBadMessage;

        protected global::System.Web.UI.WebControls.Label LblGudMsg;

        protected global::System.Web.UI.WebControls.Label LblMsg;

        protected global::System.Web.UI.WebControls.Label LblUserName;

        protected global::System.Web.UI.WebControls.Label LlbModuleID;

        protected global::System.Web.UI.WebControls.Label lbl_InstitutionCode;

        protected global::System.Web.UI.WebControls.Label LblMinID;

        protected global::System.Web.UI.WebControls.Label lbl_HarmID;

        protected global::System.Web.UI.WebControls.Label Lblpayaname;

        protected global::System.Web.UI.WebControls.Label Lblpayaid;

        protected global::System.Web.UI.WebControls.Label LblPresentAddress;

        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHarmForMins;

        protected global::System.Web.UI.WebControls.DropDownList Ddltaxyear;

        protected global::System.Web.UI.WebControls.Button lblgenerate;

        protected global::System.Web.UI.WebControls.Repeater rptGenHarmonizedAssest;
    }
}
