<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DtTest.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.DataServerSideTest.DtTest" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Server-side table</title></head>
<body>
    <form id="form1" runat="server">
        <table id="grid"><tbody></tbody></table>
    </form>
    <script>
        fetch("../../WebServices/DtServerSides.asmx/GetTableData", { headers: { "Content-Type": "application/json; charset=utf-8" } })
            .then(function (r) { return r.json(); })
            .then(function (answer) {
                (answer.d ? JSON.parse(answer.d).data : []).forEach(function (row) {
                    var tr = document.querySelector("#grid tbody").insertRow();
                    row.forEach(function (cell) { tr.insertCell().textContent = cell; });
                });
            });
    </script>
</body>
</html>
