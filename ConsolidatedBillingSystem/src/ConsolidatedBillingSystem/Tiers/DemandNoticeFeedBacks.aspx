<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DemandNoticeFeedBacks.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.DemandNoticeFeedBacks" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Demand notice feedback</title>
    <script>
        function ShowPopupGud() { var m = document.getElementById('LblMsg'); if (m) alert(m.innerText); }
        function ShowPopupBad() { var m = document.getElementById('LblMsg'); if (m) alert(m.innerText); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:PlaceHolder ID="PlaceHodaMDANo" runat="server">
            <asp:DropDownList ID="Ddltaxyear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Ddltaxyear_SelectedIndexChanged" />
            <asp:Button ID="Btnreset" runat="server" Text="Reset" OnClick="Btnreset_Click" />
        </asp:PlaceHolder>
        <asp:PlaceHolder ID="PlaceHodaHarmsum" runat="server">
            Printed notices: <asp:Label ID="Lblpayercount" runat="server" />
            Assessments: <asp:Label ID="LblAssItem" runat="server" />
            Agencies: <asp:Label ID="LblAgencycount" runat="server" />
            Assessed: <asp:Label ID="LblAssAmt" runat="server" />
            Paid: <asp:Label ID="LblPayAmt" runat="server" /> (<asp:Label ID="LblPayItem" runat="server" /> assessments)
            Outstanding: <asp:Label ID="Lblbalances" runat="server" /> (<asp:Label ID="Lblbalancount" runat="server" /> unpaid)
        </asp:PlaceHolder>
        <asp:HiddenField ID="hfSelectedPayer" runat="server" />
        <table id="printed"></table>
        <asp:Button ID="BtnInitiateClickAction" runat="server" Text="Select notice" OnClientClick="return choose();" OnClick="BtnInitiateClickAction_Click" />
        <asp:Button ID="BtnInitiateDemandNoticeAction" runat="server" Text="Select reminder" OnClientClick="return choose();" OnClick="BtnInitiateDemandNoticeAction_Click" />
        <asp:Repeater ID="VwSumHarmonizedRepeater" runat="server" OnItemCommand="VwSumHarmonizedRepeater_OnItemCommand" OnItemDataBound="VwSumHarmonizedRepeater_OnItemDataBound">
            <HeaderTemplate><table><tr><th></th><th>Notice</th><th>UTIN</th><th>Payer</th><th>Amount</th><th>Paid</th><th>Outstanding</th><th></th></tr></HeaderTemplate>
            <ItemTemplate>
                <tr>
                    <td><input type="checkbox" id="chkItemss" runat="server" /><asp:Label ID="lblAvailablePanelId" runat="server" Visible="false" /></td>
                    <td><%# Eval("HAssRefNo") %></td>
                    <td><%# Eval("AgentUtin") %></td>
                    <td><%# Eval("AgentName") %></td>
                    <td><%# Eval("TotalLiabilities", "{0:N2}") %></td>
                    <td><%# Eval("AmountPaid", "{0:N2}") %></td>
                    <td><%# Eval("OutStandingLiabilities", "{0:N2}") %></td>
                    <td>
                        <asp:Label ID="LblOncePrinted" runat="server" Text='<%# Eval("OncePrinted") %>' Visible="false" />
                        <asp:Label ID="lblGudStatus" runat="server" Text="Printed" />
                        <asp:Label ID="lblFailStatus" runat="server" Text="Not printed" />
                        <asp:LinkButton ID="lblVwDetails" runat="server" CommandName="ViewDetails" CommandArgument='<%# Eval("HarmId") %>' Text="Feedback" />
                        <asp:LinkButton ID="lblPrintReminder" runat="server" CommandName="Reminder" CommandArgument='<%# Eval("HarmId") %>' Text="Reminder" />
                    </td>
                </tr>
            </ItemTemplate>
            <FooterTemplate></table></FooterTemplate>
        </asp:Repeater>
        <asp:Button ID="BtnSave" runat="server" Text="Save" OnClick="BtnSave_Click" />
    </form>
    <script>
        fetch('<%= CmbsMdaServicePath %>')
            .then(function (r) { return r.json(); })
            .then(function (answer) {
                var table = document.getElementById('printed');
                answer.data.forEach(function (row) {
                    var tr = table.insertRow();
                    var box = document.createElement('input');
                    box.type = 'radio';
                    box.name = 'notice';
                    box.value = row.HarmId;
                    tr.insertCell().appendChild(box);
                    [row.HAssRefNo, row.AgentUtin, row.AgentName, row.DatePrinted].forEach(function (value) { tr.insertCell().textContent = value; });
                });
            });

        function choose() {
            var box = document.querySelector('input[name=notice]:checked');
            document.getElementById('hfSelectedPayer').value = box ? box.value : '';
            return true;
        }
    </script>
</body>
</html>
