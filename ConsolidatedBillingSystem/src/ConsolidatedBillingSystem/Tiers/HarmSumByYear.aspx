<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="HarmSumByYear.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.HarmSumByYear" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Demand notices by year</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblMinCode" runat="server" Visible="false" />
        <asp:Label ID="lblMerchantCode" runat="server" Visible="false" />
        <table id="years"><tr><th>Tax year</th><th>Notices</th><th>Assessed</th><th>Paid</th><th>Outstanding</th></tr></table>
    </form>
    <script>
        var service = '<%= CMBSServiceUrlPath %>', merchant = '<%= MerchantCode %>', agency = '<%= MinCode %>';
        fetch(service + 'api/SelectHarmGeneratedYear/' + merchant)
            .then(function (r) { return r.json(); })
            .then(function (years) {
                years.forEach(function (year) {
                    var tr = document.getElementById('years').insertRow();
                    fetch(service + 'api/DisplayHarmonizedGeneratedByMda/' + merchant + '/' + year.TaxYear + '/' + agency)
                        .then(function (r) { return r.json(); })
                        .then(function (notices) {
                            function sum(field) { return notices.reduce(function (total, notice) { return total + (notice[field] || 0); }, 0).toFixed(2); }
                            [year.TaxYear, notices.length, sum('TotalLiabilities'), sum('AmountPaid'), sum('OutStandingLiabilities')]
                                .forEach(function (value) { tr.insertCell().textContent = value; });
                        });
                });
            });
    </script>
</body>
</html>
