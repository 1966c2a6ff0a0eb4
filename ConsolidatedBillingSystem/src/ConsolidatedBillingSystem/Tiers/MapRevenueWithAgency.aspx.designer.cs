using System.Web.UI.WebControls;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class MapRevenueWithAgency
    {
        protected Label LblMsg;
        protected Label LblUserName;
        protected Label LlbModuleID;
        protected PlaceHolder PlaceHarmForMins;
        protected DropDownList Ddlmda;
        protected DropDownList DdlRevName;
        protected Button BtnAddNew;
        protected Repeater VwRevenueListRepeater;
    }
}
