namespace ConsolidatedBillingSystem.Tiers;

public partial class ViewRevenueRateUsed
{
    protected System.Web.UI.WebControls.Label LblMsg;

    protected System.Web.UI.WebControls.PlaceHolder DetermineMinistry;

    protected System.Web.UI.WebControls.Label LblUserName;

    protected System.Web.UI.WebControls.Label LlbModuleID;

    protected System.Web.UI.WebControls.DropDownList DdlHarministry;

    protected System.Web.UI.WebControls.Panel Panel2;

    protected System.Web.UI.WebControls.CheckBox ChbAllMinis;

    protected System.Web.UI.WebControls.Repeater RptRevenueInUsed;
}
