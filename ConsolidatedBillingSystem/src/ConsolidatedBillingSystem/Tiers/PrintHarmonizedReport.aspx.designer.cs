namespace ConsolidatedBillingSystem.Tiers
{
    public partial class PrintHarmonizedReport
    {
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.WebControls.Label LblgeturlInstcode;
        protected global::System.Web.UI.WebControls.Label lbl_InstitutionCode;
        protected global::System.Web.UI.WebControls.Label LblMinID;
        protected global::System.Web.UI.WebControls.Label lblHarmID;
        protected global::System.Web.UI.WebControls.Label lblselectedYear;
        protected global::System.Web.UI.WebControls.HiddenField HiddenFieldInstitutionCode;
        protected global::System.Web.UI.WebControls.HiddenField HiddenFieldHarmID;
        protected global::System.Web.UI.WebControls.Label LblSignatureSettingsId;
        protected global::System.Web.UI.WebControls.Label LblSignatureUrl;
        protected global::System.Web.UI.WebControls.Label Lbl;
        protected global::System.Web.UI.WebControls.Panel Panel2;
        protected global::System.Web.UI.WebControls.Label LblSalutation;
        protected global::System.Web.UI.WebControls.Label LblAgentName;
        protected global::System.Web.UI.WebControls.Label Lbladdress;
        protected global::System.Web.UI.WebControls.Label LblPhone;
        protected global::System.Web.UI.WebControls.Label LblAssRefNo;
        protected global::System.Web.UI.WebControls.Label Lbldate;
        protected global::System.Web.UI.WebControls.Label Lblreminderdate;
        protected global::System.Web.UI.WebControls.Panel PanelNoticed;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.Label LblStateNameNoticed;
        protected global::System.Web.UI.WebControls.Label LblPeriod;
        protected global::System.Web.UI.WebControls.Label LblTotalNoticed;
        protected global::System.Web.UI.WebControls.Label LblAssRefNoNoticed;
        protected global::System.Web.UI.WebControls.Panel PanelFinalReminder;
        protected global::System.Web.UI.WebControls.Label Label8;
        protected global::System.Web.UI.WebControls.Label Label9;
        protected global::System.Web.UI.WebControls.Label LblStateNameFinalNoticed;
        protected global::System.Web.UI.WebControls.Label LblLetterDate;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::System.Web.UI.WebControls.Label LblTotalFinalNoticed;
        protected global::System.Web.UI.WebControls.Label Lblsigline;
        protected global::System.Web.UI.WebControls.Label LblSignatoryTitle;
        protected global::System.Web.UI.WebControls.Label lblstatesignedfinal;
        protected global::System.Web.UI.WebControls.Label LblSignatoryOffice;
        protected global::System.Web.UI.WebControls.Panel PanelHarmonized;
        protected global::System.Web.UI.WebControls.Label LblStateName1;
        protected global::System.Web.UI.WebControls.Label LblStateName2;
        protected global::System.Web.UI.WebControls.Label LblYear;
        protected global::System.Web.UI.WebControls.Repeater RptViewAssReposCom;
        protected global::System.Web.UI.WebControls.GridView GridViewHarmAss;
        protected global::System.Web.UI.WebControls.Label LblTotal;
        protected global::System.Web.UI.WebControls.Label LblStateName4;
        protected global::System.Web.UI.WebControls.Label LblParentAssRefNo;
        protected global::System.Web.UI.WebControls.Label LblOfficeAddress;
        protected global::System.Web.UI.WebControls.Label LblOfficeAddress1;
        protected global::System.Web.UI.WebControls.Label LblOfficeAddress2;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Label LblStateForPay;
        protected global::System.Web.UI.WebControls.Label LblSignatoryTitle2;
        protected global::System.Web.UI.WebControls.Label lblstatesigned;
        protected global::System.Web.UI.WebControls.Label LblSignatoryOffice2;
        protected global::System.Web.UI.WebControls.Label LblMinget;
        protected global::System.Web.UI.WebControls.LinkButton printpagebutton;
        protected global::System.Web.UI.WebControls.LinkButton printpagebutton1;
        protected global::System.Web.UI.WebControls.Button BtnSetPrintedValue;
    }
}
