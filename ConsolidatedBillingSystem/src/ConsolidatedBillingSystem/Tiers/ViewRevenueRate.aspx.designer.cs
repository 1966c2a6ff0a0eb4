namespace ConsolidatedBillingSystem.Tiers;

public partial class ViewRevenueRate
{
    protected System.Web.UI.WebControls.Label LblMsg;

    protected System.Web.UI.WebControls.PlaceHolder DetermineMinistry;

    protected System.Web.UI.WebControls.Label lbl_InstitutionCode;

    protected System.Web.UI.WebControls.Label LblMinID;

    protected System.Web.UI.WebControls.DropDownList DdlHarministry;

    protected System.Web.UI.WebControls.Panel Panel2;

    protected System.Web.UI.WebControls.CheckBox ChbAllMinis;

    protected System.Web.UI.WebControls.Repeater RptRevenueList;

    protected System.Web.UI.WebControls.Repeater RptMDARevenueList;
}
