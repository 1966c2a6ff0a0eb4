<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UnAssessedPayers.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.UnAssessedPayers" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Payers awaiting assessment</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblCmbsServiceUrl" runat="server" Visible="false" />
        <input type="number" id="taxYear" value="<%= DateTime.Now.Year %>" />
        <input type="button" value="Show" onclick="show();" />
        <p id="summary"></p>
        <table id="awaiting"></table>
    </form>
    <script>
        // The online service's assessment progress of the tax year: for every agency (the board), the payers not yet
        // assessed by every agency they are mapped to; for one agency, how many payers it assessed.
        function show() {
            var agency = '<%= Decider == "null" ? "null" : Convert.ToString(Session["MinistryCode"]) %>';
            var url = '<%= ConsolidatedBillingSystem.Global.Configs.ZaldetorWebUrl %>api/AssessmentInProgress/<%= Session["InstitutionCode"] %>/'
                + document.getElementById('taxYear').value + '/' + agency;
            fetch(url).then(function (r) { return r.json(); }).then(function (rows) {
                var table = document.getElementById('awaiting');
                table.innerHTML = '';
                document.getElementById('summary').textContent = '';
                rows.forEach(function (p) {
                    if (p.Decider !== 1) {
                        document.getElementById('summary').textContent = p.RecordCount + ' payer(s) assessed in ' + p.TaxYear;
                    } else if (!p.AssessedStatus) {
                        var row = table.insertRow();
                        [p.PayerUtin, p.TaxYear, p.RequiredMdaNos, p.AssessedMdaNos].forEach(function (v) { row.insertCell().textContent = v; });
                    }
                });
            });
        }
        show();
    </script>
</body>
</html>
