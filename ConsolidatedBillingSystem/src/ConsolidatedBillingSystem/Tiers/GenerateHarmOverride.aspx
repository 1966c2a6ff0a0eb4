<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GenerateHarmOverride.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.GenerateHarmOverride" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Approve demand notices</title>
    <script>
        function ShowPopupGud() { alert(document.getElementById('LblGudMsg').innerText); }
        function ShowPopupBad() { alert(document.getElementById('lblBadMessage').innerText); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:Label ID="lbl_HarmID" runat="server" Visible="false" />
        <asp:Label ID="Lblpayaname" runat="server" Visible="false" />
        <asp:Label ID="Lblpayaid" runat="server" Visible="false" />
        <asp:Label ID="LblMincode" runat="server" Visible="false" />
        <asp:Label ID="LblPresentAddress" runat="server" Visible="false" />
        <asp:Label ID="LblGudMsg" runat="server" />
        <asp:Label ID="lblBadMessage" runat="server" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Label ID="lblCount" runat="server" />
        <asp:PlaceHolder ID="PlaceHarmForMins" runat="server">
            <asp:DropDownList ID="Ddltaxyear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Ddltaxyear_OnSelectedIndexChanged" />
            <asp:HiddenField ID="hfSelectedPayer" runat="server" />
            <asp:HiddenField ID="hfAgentName" runat="server" />
            <asp:HiddenField ID="hfTotalamount" runat="server" />
            <asp:HiddenField ID="hfPresentAddress" runat="server" />
            <asp:HiddenField ID="hfSelectedPayerToView" runat="server" />
            <table id="payers"></table>
            <asp:Button ID="lblgenerate" runat="server" Text="Approve" OnClientClick="return selectPayers();" OnClick="lblgenerate_OnClick" />
            <asp:Button ID="BtnViewDetails" runat="server" Text="View details" OnClick="BtnViewDetails_OnClick" />
            <asp:Repeater ID="VwRevenueListRepeater" runat="server" OnItemDataBound="VwRevenueListRepeater_OnItemDataBound" OnItemCommand="VwRevenueListRepeater_ItemCommand">
                <ItemTemplate>
                    <div>
                        <asp:CheckBox ID="cbSelect" runat="server" />
                        <asp:Label ID="lblagentid" runat="server" Text='<%# Eval("AgentUtin") %>' />
                        <asp:Label ID="lblAgentName" runat="server" Text='<%# Eval("AgentName") %>' />
                        <asp:Label ID="lblPresentAddress" runat="server" Text='<%# Eval("PresentAddress") %>' />
                        <asp:Label ID="LblAssRepoRefNo" runat="server" Text='<%# Eval("AssReposRefNo") %>' />
                        <asp:Label ID="Lbltotalamount" runat="server" Text='<%# Eval("TotalLiabilities") %>' />
                        <asp:Label ID="lblexpectMinAsst" runat="server" Text='<%# Eval("ExpectedMinsCount") %>' />
                        <asp:Label ID="lblAvalMinsAsst" runat="server" Text='<%# Eval("AvailableAsstm") %>' />
                        <asp:Label ID="lblGudStatus" runat="server" Text="Complete" />
                        <asp:Label ID="lblFailStatus" runat="server" Text="Pending" />
                        <asp:LinkButton ID="LnkViewDetails" runat="server" CommandName="ViewDetails" CommandArgument='<%# Eval("AgentUtin") %>' Text="View" />
                    </div>
                </ItemTemplate>
            </asp:Repeater>
        </asp:PlaceHolder>
    </form>
    <script>
        fetch('<%= CmbsMdaServicePath %>')
            .then(function (r) { return r.json(); })
            .then(function (answer) {
                var table = document.getElementById('payers');
                answer.data.forEach(function (row) {
                    var tr = table.insertRow();
                    var box = document.createElement('input');
                    box.type = 'checkbox';
                    box.name = 'payer';
                    box.value = row.AgentUtin;
                    tr.insertCell().appendChild(box);
                    [row.AgentUtin, row.AgentName, row.TotalLiabilities, row.ExpectedMinsCount, row.AvailableAsstm].forEach(function (value) { tr.insertCell().textContent = value; });
                    var view = document.createElement('button');
                    view.type = 'button';
                    view.textContent = 'View';
                    view.onclick = function () {
                        document.getElementById('hfSelectedPayerToView').value = JSON.stringify(row.AgentUtin);
                        document.getElementById('BtnViewDetails').click();
                    };
                    tr.insertCell().appendChild(view);
                });
            });

        function selectPayers() {
            var chosen = Array.prototype.map.call(document.querySelectorAll('input[name=payer]:checked'), function (box) { return box.value; });
            document.getElementById('hfSelectedPayer').value = chosen.length ? JSON.stringify(chosen) : '';
            return true;
        }
    </script>
</body>
</html>
