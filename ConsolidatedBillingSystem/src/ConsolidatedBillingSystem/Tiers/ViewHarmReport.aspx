<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ViewHarmReport.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.ViewHarmReport" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Demand notices</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:HiddenField ID="DisplayDecider" runat="server" Value="0" />
        <asp:PlaceHolder ID="PlaceHodaMDANo" runat="server">
            <asp:DropDownList ID="Ddltaxyear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Ddltaxyear_SelectedIndexChanged" />
            <asp:DropDownList ID="DdlLga" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlLga_SelectedIndexChanged" />
            <asp:DropDownList ID="DdlNoticeDay" runat="server" />
            <asp:DropDownList ID="DdlNoticeType" runat="server" />
        </asp:PlaceHolder>
        <asp:PlaceHolder ID="PlaceHodaHarmsum" runat="server">
            Notices not printed: <asp:Label ID="Lblpayercount" runat="server" />
            Assessments: <asp:Label ID="LblAssItem" runat="server" />
            Agencies: <asp:Label ID="LblAgencycount" runat="server" />
            Assessed: <asp:Label ID="LblAssAmt" runat="server" />
            Paid: <asp:Label ID="LblPayAmt" runat="server" /> (<asp:Label ID="LblPayItem" runat="server" /> assessments)
            Outstanding: <asp:Label ID="Lblbalances" runat="server" /> (<asp:Label ID="Lblbalancount" runat="server" /> unpaid)
        </asp:PlaceHolder>
        <asp:HiddenField ID="hfSelectedPayer" runat="server" />
        <asp:Button ID="Btnreset" runat="server" Text="Reset" OnClick="Btnreset_Click" />
        <table id="notices"></table>
        <asp:Button ID="lblSendMail" runat="server" Text="Mail notices" OnClientClick="return choose('mail');" OnClick="lblSendMail_Click" />
        <asp:Button ID="BtnInitiateClickAction" runat="server" Text="Print notice" OnClientClick="return choose('one');" OnClick="BtnInitiateClickAction_Click" />
        <asp:Button ID="BtnInitiateDemandNoticeAction" runat="server" Text="Print reminder" OnClientClick="return choose('one');" OnClick="BtnInitiateDemandNoticeAction_Click" />
        <asp:Repeater ID="VwSumHarmonizedRepeater" runat="server" OnItemCommand="VwSumHarmonizedRepeater_OnItemCommand" OnItemDataBound="VwSumHarmonizedRepeater_OnItemDataBound">
            <ItemTemplate>
                <div>
                    <%# Eval("HAssRefNo") %> <%# Eval("AgentName") %>
                    <asp:Label ID="LblOncePrinted" runat="server" Text='<%# Eval("OncePrinted") %>' Visible="false" />
                    <asp:Label ID="lblGudStatus" runat="server" Text="Printed" />
                    <asp:Label ID="lblFailStatus" runat="server" Text="Not printed" />
                    <asp:LinkButton ID="lblVwDetails" runat="server" CommandName="ViewDetails" CommandArgument='<%# Eval("HarmID") %>' Text="Print" />
                    <asp:LinkButton ID="lblPrintReminder" runat="server" CommandName="Reminder" CommandArgument='<%# Eval("HarmID") %>' Text="Reminder" />
                </div>
            </ItemTemplate>
        </asp:Repeater>
    </form>
    <script>
        var lga = document.getElementById('DisplayDecider').value;
        fetch(/^[1-9][0-9]*$/.test(lga) ? '<%= CmbsMdaServicePathByLgaId %>' : '<%= CmbsMdaServicePath %>')
            .then(function (r) { return r.json(); })
            .then(function (answer) {
                var table = document.getElementById('notices');
                answer.data.forEach(function (row) {
                    var tr = table.insertRow();
                    var box = document.createElement('input');
                    box.type = 'checkbox';
                    box.name = 'notice';
                    box.value = row.HarmId;
                    box.setAttribute('data-utin', row.AgentUtin);
                    tr.insertCell().appendChild(box);
                    [row.HAssRefNo, row.AgentUtin, row.AgentName, row.LgaName, row.TotalLiabilities, row.AmountPaid, row.OutStandingLiabilities, row.OncePrinted ? 'Printed' : 'Not printed']
                        .forEach(function (value) { tr.insertCell().textContent = value; });
                });
            });

        function choose(what) {
            var boxes = document.querySelectorAll('input[name=notice]:checked');
            var field = document.getElementById('hfSelectedPayer');
            if (what === 'mail') {
                field.value = boxes.length ? JSON.stringify(Array.prototype.map.call(boxes, function (box) { return box.getAttribute('data-utin'); })) : '';
            } else {
                field.value = boxes.length ? boxes[0].value : '';
            }
            return true;
        }
    </script>
</body>
</html>
