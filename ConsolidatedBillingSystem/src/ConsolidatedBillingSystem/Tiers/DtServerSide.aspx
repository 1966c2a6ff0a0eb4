<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DtServerSide.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.DtServerSide" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Payer clearance</title></head>
<body>
    <form id="form1" runat="server">
        <table id="clearance"><tbody></tbody></table>
    </form>
    <script id="clearanceData" type="application/json"><%= BindAllPayerClearanceServerSide() %></script>
    <script>
        var text = document.getElementById("clearanceData").textContent.trim();
        (text ? JSON.parse(text).data : []).forEach(function (row) {
            var tr = document.querySelector("#clearance tbody").insertRow();
            row.forEach(function (cell) { tr.insertCell().textContent = cell; });
        });
    </script>
</body>
</html>
