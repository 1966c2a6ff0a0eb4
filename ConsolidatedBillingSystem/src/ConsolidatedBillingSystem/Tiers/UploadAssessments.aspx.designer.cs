namespace ConsolidatedBillingSystem.Tiers
{
    public partial class UploadAssessments
    {
        protected global::System.Web.UI.WebControls.Label lbl_InstitutionCode;
        protected global::System.Web.UI.WebControls.Label LblMinID;
        protected global::System.Web.UI.WebControls.Label LblMsg;
        protected global::System.Web.UI.WebControls.Label LlbMaxApprovedCount;
        protected global::System.Web.UI.WebControls.FileUpload FileUpload;
        protected global::System.Web.UI.WebControls.Button btnsave;
        protected global::System.Web.UI.WebControls.Button btnupload;
        protected global::System.Web.UI.WebControls.Button Btnreset;
        protected global::System.Web.UI.WebControls.GridView GrdViewExcel;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divContent;
        protected global::System.Web.UI.WebControls.Repeater Repeater1;
    }
}
