<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PayaPaymentLedgerList.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.PaymentAssessmentReport.PayaPaymentLedgerList" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Payer payment ledger</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblCmbsServiceUrl" runat="server" />
        <table id="ledger"></table>
    </form>
    <script>
        fetch(document.getElementById('lblCmbsServiceUrl').innerText + '/GetPayerPaymentLedgerList/<%= Decider %>?institutionCode=<%= Session["InstitutionCode"] %>')
            .then(function (r) { return r.json(); })
            .then(function (rows) {
                var table = document.getElementById('ledger');
                rows.forEach(function (row) {
                    var tr = table.insertRow();
                    [row.AgentUTIN, row.AgentName, row.MinName, row.Entries, row.Debit, row.Credit, row.Balance, row.LastEntryDate]
                        .forEach(function (value) { tr.insertCell().textContent = value; });
                });
            });
    </script>
</body>
</html>
