<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Index1.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.Index1" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Dashboard</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblInstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:HiddenField ID="HfHarmonizedOrMinistryDecider" runat="server" />
        Tax year: <asp:DropDownList ID="DdlTaxYear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Ddltaxyear_SelectedIndexChanged" />
        Payers mapped: <asp:Label ID="LblAssTaxReg" runat="server" />
        <asp:Label ID="lblMinistryharms" runat="server" />
        <asp:PlaceHolder ID="PlaceHodaDashboardGen" runat="server">
            Agencies: <asp:Label ID="LblUserCount" runat="server" />
            Demand notices issued: <asp:Label ID="lblAsstCompletedCount" runat="server" />, amount <asp:Label ID="lblMinAssRaised" runat="server" />
            <asp:Label ID="lblRawComAssCount" runat="server" Visible="false" />
            Total payments: <asp:Label ID="LblGlobalPay" runat="server" /> (<asp:Label ID="lblGlobalPayCount" runat="server" />)
            <asp:Label ID="lblRawTotalPayCount" runat="server" Visible="false" />
            Payments on assessments: <asp:Label ID="LblPayAmt" runat="server" /> (<asp:Label ID="lblPayOnAsstCount" runat="server" />)
            Payments without assessment: <asp:Label ID="LblPayAmtNoAsst" runat="server" /> (<asp:Label ID="lblPayWithoutAsstCount" runat="server" />)
            Outstanding on notices issued: <asp:Label ID="lblOutstandingPayments" runat="server" /> (<asp:Label ID="lblOutstandingPaymentsCount" runat="server" />)
            Paid today: <asp:Label ID="lblTodayPayments" runat="server" /> (<asp:Label ID="lblTodayPaymentsCount" runat="server" />)
            Paid in excess: <asp:Label ID="lblExcessPayAnalysis" runat="server" /> (<asp:Label ID="lblExcessPayAnalysisCount" runat="server" />)
            Expected (unpaid assessments): <asp:Label ID="lblExpectedPayment" runat="server" />; assessments in progress: <asp:Label ID="lblExpectedPaymentCount" runat="server" />
        </asp:PlaceHolder>
        <asp:PlaceHolder ID="PlaceHodaMDANo" runat="server" />
        <asp:PlaceHolder ID="PlaceHoldGraph" runat="server">
            Assessment items approved in <asp:Label ID="Lblgetbudgetyr" runat="server" />: <asp:Label ID="LblAssRaised" runat="server" />
            Payments <asp:Label ID="Lblgetbudgetyrprevious" runat="server" /> and <asp:Label ID="Lblgetbudgetyr2" runat="server" />:
            <pre id="GraphData"></pre>
            <script>
                document.getElementById('GraphData').textContent = JSON.stringify({
                    funnel: <%= AssItemFunnelValueService() ?? "null" %>,
                    assessedVsPaid: <%= AssmtVsPaymentGraphService1() ?? "null" %>,
                    payments: <%= AssmtVsPaymentGraphService() ?? "null" %>
                });
            </script>
        </asp:PlaceHolder>
        <asp:PlaceHolder ID="PlaceHoldGraphMin" runat="server">
            Assessment items approved in <asp:Label ID="Lblgetbudgetyrmin" runat="server" />: <asp:Label ID="LblAssRaisedMin" runat="server" />
            Payments <asp:Label ID="LblgetbudgetyrminPrevious" runat="server" /> and <asp:Label ID="Lblgetbudgetyrmin2" runat="server" />:
            <pre id="GraphDataMin"></pre>
            <script>
                document.getElementById('GraphDataMin').textContent = JSON.stringify({
                    funnel: <%= AssItemFunnelValueMin() ?? "null" %>,
                    assessedVsPaid: <%= AssmtVsPaymentGraphServiceMin1() ?? "null" %>,
                    payments: <%= AssmtVsPaymentGraphServiceMin("") ?? "null" %>
                });
            </script>
        </asp:PlaceHolder>
        <pre id="FunnelAllYears"></pre>
    </form>
    <script>
        fetch('<%= ResolveUrl("~/Tiers/Index.aspx") %>/AssItemFunnelValueMinTest', { method: 'POST', headers: { 'Content-Type': 'application/json; charset=utf-8' }, body: '{}' })
            .then(function (r) { return r.json(); })
            .then(function (answer) { document.getElementById('FunnelAllYears').textContent = answer.d; });
    </script>
</body>
</html>
