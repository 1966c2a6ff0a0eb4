namespace ConsolidatedBillingSystem.Tiers
{
    public partial class PayerProfile
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Label Lblpayaname;
        protected global::System.Web.UI.WebControls.Label LblpayaAka;
        protected global::System.Web.UI.WebControls.Label LblpayaUtins;
        protected global::System.Web.UI.WebControls.Label lblGudStatus;
        protected global::System.Web.UI.WebControls.Label lblFailStatus;
        protected global::System.Web.UI.WebControls.Label Lblpayatype;
        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHodaEditBar1;
        protected global::System.Web.UI.WebControls.Label LblPayaemail;
        protected global::System.Web.UI.WebControls.Label Lblpayamobile;
        protected global::System.Web.UI.WebControls.Label Lblpayaaddrs;
        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHodaEditBar;
        protected global::System.Web.UI.WebControls.Label Lblutinedit;
        protected global::System.Web.UI.UpdatePanel UpdatePanel6;
        protected global::System.Web.UI.WebControls.Label LblMsg;
        protected global::System.Web.UI.WebControls.Panel PanelRevLocSetup;
        protected global::System.Web.UI.WebControls.TextBox TxtBusName;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.TextBox TxtFName;
        protected global::System.Web.UI.UpdateProgress UpdWaitImage;
        protected global::System.Web.UI.WebControls.TextBox TxtLName;
        protected global::System.Web.UI.UpdatePanel UpdatePanel2;
        protected global::System.Web.UI.WebControls.TextBox TxtOName;
        protected global::System.Web.UI.UpdateProgress UpdateProgress1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel3;
        protected global::System.Web.UI.WebControls.TextBox TxtPhNo;
        protected global::System.Web.UI.UpdateProgress UpdateProgress2;
        protected global::System.Web.UI.WebControls.TextBox TextBox1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel5;
        protected global::System.Web.UI.WebControls.Button BtnReset;
        protected global::System.Web.UI.WebControls.PlaceHolder PlcHodacatonly;
        protected global::System.Web.UI.WebControls.Button BtnSave;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.TextBox Txtmail;
        protected global::System.Web.UI.UpdatePanel UpdatePanel4;
        protected global::System.Web.UI.WebControls.DropDownList DdlGender;
        protected global::System.Web.UI.UpdatePanel UpdatePanel7;
        protected global::System.Web.UI.WebControls.DropDownList DdlMStatus;
        protected global::System.Web.UI.UpdatePanel UpdatePanel8;
        protected global::System.Web.UI.WebControls.DropDownList DropDownList1;
        protected global::System.Web.UI.WebControls.TextBox TxtJtbUtin;
    }
}
