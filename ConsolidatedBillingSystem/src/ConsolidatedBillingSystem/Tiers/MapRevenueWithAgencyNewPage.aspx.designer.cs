using System.Web.UI.WebControls;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class MapRevenueWithAgencyNewPage
    {
        protected Label LblMsg;
        protected Label LblUserName;
        protected Label LlbModuleID;
        protected Label lbl_InstitutionCode;
        protected Label LblMinID;
        protected DropDownList Ddlmda;
        protected DropDownList DdlRevName;
        protected Button BtnAddNew;
        protected Label LbldispalyName;
        protected Label Lblshowpayaname;
        protected Repeater rptBindRevenueListRepeater;
    }
}
