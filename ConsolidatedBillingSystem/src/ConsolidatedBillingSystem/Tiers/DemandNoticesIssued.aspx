<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DemandNoticesIssued.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.DemandNoticesIssued" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Demand notices issued</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:DropDownList ID="Ddltaxyear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Ddltaxyear_SelectedIndexChanged" />
        <asp:Button ID="Btnreset" runat="server" Text="Reset" OnClick="Btnreset_Click" />
        Notices: <asp:Label ID="Lblpayercount" runat="server" />
        Assessments: <asp:Label ID="LblAssItem" runat="server" />
        Agencies: <asp:Label ID="LblAgencycount" runat="server" />
        Assessed: <asp:Label ID="LblAssAmt" runat="server" />
        Paid: <asp:Label ID="LblPayAmt" runat="server" /> (<asp:Label ID="LblPayItem" runat="server" /> assessments)
        Outstanding: <asp:Label ID="Lblbalances" runat="server" /> (<asp:Label ID="Lblbalancount" runat="server" /> unpaid)
        <table id="notices"></table>
    </form>
    <script>
        fetch('<%= CmbsMdaServicePath %>')
            .then(function (r) { return r.json(); })
            .then(function (answer) {
                var table = document.getElementById('notices');
                answer.data.forEach(function (row) {
                    var tr = table.insertRow();
                    [row.HAssRefNo, row.AgentUtin, row.AgentName, row.TotalLiabilities, row.AmountPaid, row.OutStandingLiabilities, row.OncePrinted ? 'Printed' : 'Not printed']
                        .forEach(function (value) { tr.insertCell().textContent = value; });
                });
            });
    </script>
</body>
</html>
