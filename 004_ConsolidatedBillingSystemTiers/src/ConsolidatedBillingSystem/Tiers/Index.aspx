<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Index1.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.Index1" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Dashboard</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblInstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:HiddenField ID="HfHarmonizedOrMinistryDecider" runat="server" />
        <asp:DropDownList ID="DdlTaxYear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Ddltaxyear_SelectedIndexChanged" />
        <asp:Label ID="LblAssTaxReg" runat="server" />
        <asp:Label ID="lblMinistryharms" runat="server" />
        <asp:PlaceHolder ID="PlaceHodaDashboardGen" runat="server">
            <asp:Label ID="LblUserCount" runat="server" />
            <asp:Label ID="lblMinAssRaised" runat="server" />
            <asp:Label ID="lblAsstCompletedCount" runat="server" />
            <asp:Label ID="lblRawComAssCount" runat="server" />
            <asp:Label ID="LblGlobalPay" runat="server" />
            <asp:Label ID="lblGlobalPayCount" runat="server" />
            <asp:Label ID="lblRawTotalPayCount" runat="server" />
            <asp:Label ID="LblPayAmt" runat="server" />
            <asp:Label ID="lblPayOnAsstCount" runat="server" />
            <asp:Label ID="LblPayAmtNoAsst" runat="server" />
            <asp:Label ID="lblPayWithoutAsstCount" runat="server" />
            <asp:Label ID="lblOutstandingPayments" runat="server" />
            <asp:Label ID="lblOutstandingPaymentsCount" runat="server" />
            <asp:Label ID="lblTodayPayments" runat="server" />
            <asp:Label ID="lblTodayPaymentsCount" runat="server" />
            <asp:Label ID="lblExcessPayAnalysisCount" runat="server" />
            <asp:Label ID="lblExcessPayAnalysis" runat="server" />
            <asp:Label ID="lblExpectedPayment" runat="server" />
            <asp:Label ID="lblExpectedPaymentCount" runat="server" />
        </asp:PlaceHolder>
        <asp:PlaceHolder ID="PlaceHodaMDANo" runat="server" />
        <asp:PlaceHolder ID="PlaceHoldGraph" runat="server">
            <asp:Label ID="Lblgetbudgetyr" runat="server" />
            <asp:Label ID="LblAssRaised" runat="server" />
            <asp:Label ID="Lblgetbudgetyrprevious" runat="server" />
            <asp:Label ID="Lblgetbudgetyr2" runat="server" />
        </asp:PlaceHolder>
        <asp:PlaceHolder ID="PlaceHoldGraphMin" runat="server">
            <asp:Label ID="Lblgetbudgetyrmin" runat="server" />
            <asp:Label ID="LblAssRaisedMin" runat="server" />
            <asp:Label ID="LblgetbudgetyrminPrevious" runat="server" />
            <asp:Label ID="Lblgetbudgetyrmin2" runat="server" />
        </asp:PlaceHolder>
    </form>
</body>
</html>
