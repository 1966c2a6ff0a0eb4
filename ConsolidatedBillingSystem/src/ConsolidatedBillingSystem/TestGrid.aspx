<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TestGrid.aspx.cs" Inherits="ConsolidatedBillingSystem.TestGrid" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Test grid</title></head>
<body>
    <form id="form1" runat="server">
        <table id="grid"><tbody></tbody></table>
    </form>
    <script>
        fetch("WebServices/DtServerSides.asmx/GetTableDatas")
            .then(function (r) { return r.json(); })
            .then(function (rows) {
                rows.forEach(function (row) {
                    var tr = document.querySelector("#grid tbody").insertRow();
                    [row.AgentUtin, row.AgentName, row.TotalLiabilities, row.OutStandingLiabilities].forEach(function (cell) { tr.insertCell().textContent = cell; });
                });
            });
    </script>
</body>
</html>
