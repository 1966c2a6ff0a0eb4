namespace ConsolidatedBillingSystem.Tiers
{
    public partial class ViewAbsorbPayer
    {
        protected global::System.Web.UI.WebControls.Button BtnTriggerMsg;
        protected global::System.Web.UI.WebControls.Button BtnReload;
        protected global::System.Web.UI.WebControls.Label lblBadMessage;
        protected global::System.Web.UI.WebControls.Label LblGudMsg;
        protected global::System.Web.UI.WebControls.Label LblMsg;
        protected global::System.Web.UI.WebControls.PlaceHolder DetermineMinistry;
        protected global::System.Web.UI.WebControls.Label LblUserName;
        protected global::System.Web.UI.WebControls.Label LlbModuleID;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.DropDownList DdlHarministry;
        protected global::System.Web.UI.WebControls.Panel Panel2;
        protected global::System.Web.UI.WebControls.CheckBox ChbAllMinis;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtAgentids;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtAgentIdToUpdate;
        protected global::System.Web.UI.WebControls.HiddenField hfSelectedPayerLgaId;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtTitles;
        protected global::System.Web.UI.HtmlControls.HtmlInputText TxtAgentNames;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtAddrss;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtPhonenos;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtmails;
        protected global::System.Web.UI.WebControls.TextBox txtreasonForRequest;
        protected global::System.Web.UI.WebControls.PlaceHolder editpasshide;
        protected global::System.Web.UI.HtmlControls.HtmlInputPassword Txtpwds;
        protected global::System.Web.UI.HtmlControls.HtmlInputPassword txtConfirmPasswords;
        protected global::System.Web.UI.WebControls.PlaceHolder PhSearchForHarmonized;
        protected global::System.Web.UI.HtmlControls.HtmlInputText LblSeacrhString;
        protected global::System.Web.UI.WebControls.LinkButton searchinputs;
        protected global::System.Web.UI.WebControls.Button BtnSearch;
        protected global::System.Web.UI.ScriptManager MainScriptManager;
        protected global::System.Web.UI.UpdatePanel pnlHelloWorld;
        protected global::System.Web.UI.WebControls.Repeater rptResult;
        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHolderPageEngine;
        protected global::System.Web.UI.WebControls.LinkButton lbFirst;
        protected global::System.Web.UI.WebControls.LinkButton lbPrevious;
        protected global::System.Web.UI.WebControls.DataList rptPaging;
        protected global::System.Web.UI.WebControls.LinkButton lbNext;
        protected global::System.Web.UI.WebControls.LinkButton lbLast;
        protected global::System.Web.UI.WebControls.Label lblpage;
        protected global::System.Web.UI.WebControls.Repeater RptMappedPayer;
        protected global::System.Web.UI.WebControls.Repeater RptHarmMappedPayer;
        protected global::System.Web.UI.WebControls.HiddenField HfAgentForDelist;
    }
}
