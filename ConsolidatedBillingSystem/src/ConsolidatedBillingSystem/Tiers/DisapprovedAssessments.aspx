<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DisapprovedAssessments.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.DisapprovedAssessments" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Disapproved assessments</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblCmbsServiceUrl" runat="server" />
        <table id="disapproved"></table>
    </form>
    <script>
        fetch(document.getElementById('lblCmbsServiceUrl').innerText + '/GetDisapprovedAssessments/<%= Decider %>?institutionCode=<%= Session["InstitutionCode"] %>')
            .then(function (r) { return r.json(); })
            .then(function (rows) {
                var table = document.getElementById('disapproved');
                rows.forEach(function (row) {
                    var tr = table.insertRow();
                    [row.AssReposRefNo, row.AgentUTIN, row.AgentName, row.MinName, row.TaxYear, row.Total, row.DisapproveComment, row.DisapprovedBy, row.DateDisapproved]
                        .forEach(function (value) { tr.insertCell().textContent = value; });
                });
            });
    </script>
</body>
</html>
