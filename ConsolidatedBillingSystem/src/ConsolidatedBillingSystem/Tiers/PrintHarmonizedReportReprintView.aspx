<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PrintHarmonizedReportReprintView.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.PrintHarmonizedReportReprintView" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Reprint demand notices</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:PlaceHolder ID="PlaceHodaMDANo" runat="server">
            <asp:DropDownList ID="Ddltaxyear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Ddltaxyear_SelectedIndexChanged" />
            <asp:DropDownList ID="DdlNoticeDay" runat="server" />
            <asp:DropDownList ID="DdlNoticeType" runat="server" />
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
        <asp:Button ID="Btnreset" runat="server" Text="Reset" OnClick="Btnreset_Click" />
        <table id="notices"></table>
        <asp:Button ID="lblSendMail" runat="server" Text="Mail notices" />
        <asp:Button ID="BtnInitiateClickAction" runat="server" Text="Reprint notice" OnClientClick="return choose();" OnClick="BtnInitiateClickAction_Click" />
        <asp:Button ID="BtnInitiateDemandNoticeAction" runat="server" Text="Print reminder" OnClientClick="return choose();" OnClick="BtnInitiateDemandNoticeAction_Click" />
        <asp:Repeater ID="VwSumHarmonizedRepeater" runat="server" OnItemCommand="VwSumHarmonizedRepeater_OnItemCommand" OnItemDataBound="VwSumHarmonizedRepeater_OnItemDataBound">
            <ItemTemplate>
                <div>
                    <%# Eval("HAssRefNo") %> <%# Eval("AgentName") %>
                    <asp:Label ID="LblOncePrinted" runat="server" Text='<%# Eval("OncePrinted") %>' Visible="false" />
                    <asp:Label ID="lblGudStatus" runat="server" Text="Printed" />
                    <asp:Label ID="lblFailStatus" runat="server" Text="Not printed" />
                    <asp:LinkButton ID="lblVwDetails" runat="server" CommandName="ViewDetails" CommandArgument='<%# Eval("HarmID") %>' Text="Reprint" />
                    <asp:LinkButton ID="lblPrintReminder" runat="server" CommandName="Reminder" CommandArgument='<%# Eval("HarmID") %>' Text="Reminder" />
                </div>
            </ItemTemplate>
        </asp:Repeater>
    </form>
    <script>
        fetch('<%= CmbsMdaServicePath %>')
            .then(function (r) { return r.json(); })
            .then(function (answer) {
                var table = document.getElementById('notices');
                answer.data.forEach(function (row) {
                    var tr = table.insertRow();
                    var box = document.createElement('input');
                    box.type = 'radio';
                    box.name = 'notice';
                    box.value = row.HarmId;
                    tr.insertCell().appendChild(box);
                    [row.HAssRefNo, row.AgentUtin, row.AgentName, row.TotalLiabilities, row.AmountPaid, row.OutStandingLiabilities, row.DatePrinted]
                        .forEach(function (value) { tr.insertCell().textContent = value; });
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
