<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DisapprovedPayerSetups.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.DisapprovedPayerSetups" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Disapproved payer setups</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblCmbsServiceUrl" runat="server" Visible="false" />
        <table id="disapproved"></table>
    </form>
    <script>
        // The disapproved setups of the user's agency (every agency for the board).
        fetch('<%= ResolveUrl("~/api/welvavan/listofDisapproveRevenuePayerSetup") %>?sentMinId=<%= Decider %>')
            .then(function (r) { return r.json(); })
            .then(function (result) {
                var table = document.getElementById('disapproved');
                (result.data || []).forEach(function (s) {
                    var row = table.insertRow();
                    [s.AgentName, s.AgentUtin, s.RevenueName, s.CategoryName, s.CategoryType, s.Amount, s.UnpaidLiabilities,
                        s.DisapproveComment, s.DateCreated].forEach(function (v) { row.insertCell().textContent = v == null ? '' : v; });
                });
            });
    </script>
</body>
</html>
