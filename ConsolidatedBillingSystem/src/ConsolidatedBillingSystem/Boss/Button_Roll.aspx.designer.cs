namespace ConsolidatedBillingSystem.Boss
{
    public partial class ButtonRoll
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
