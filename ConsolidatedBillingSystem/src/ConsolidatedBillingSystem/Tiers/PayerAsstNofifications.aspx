<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PayerAsstNofifications.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.PayerAsstNofifications" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Pending assessment status</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblUserName" runat="server" />
        <asp:Label ID="LlbModuleID" runat="server" Text="4" Visible="false" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:PlaceHolder ID="PlaceHodaMDANo" runat="server" />
        <asp:DropDownList ID="Ddltaxyear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Ddltaxyear_OnSelectedIndexChanged" />
        <asp:HiddenField ID="hfSelectedPayerToView" runat="server" />
        <asp:Button ID="BtnViewDetails" runat="server" Text="View details" OnClick="BtnViewDetails_OnClick" />
        <table id="payers"></table>
        <asp:Repeater ID="RptAssPayaNotifications" runat="server" OnItemDataBound="RptAssPayaNotifications_OnItemDataBound" OnItemCommand="RptAssPayaNotifications_OnItemCommand">
            <ItemTemplate>
                <div>
                    <%# Eval("AgentUTIN") %> <%# Eval("AgentName") %>
                    <asp:Label ID="lblexpectMinAsst" runat="server" Text='<%# Eval("ExpectedMinAsst") %>' />
                    <asp:Label ID="lblAvalMinsAsst" runat="server" Text='<%# Eval("AvailableMinAsst") %>' />
                    <asp:Label ID="lblGudStatus" runat="server" Text="Complete" />
                    <asp:Label ID="lblFailStatus" runat="server" Text="Pending" />
                    <asp:LinkButton ID="LnkViewDetails" runat="server" CommandName="ViewDetails" CommandArgument='<%# Eval("AgentUTIN") %>' Text="View" />
                </div>
            </ItemTemplate>
        </asp:Repeater>
    </form>
    <script>
        fetch('<%= CmbsMdaServicePath %>')
            .then(function (r) { return r.json(); })
            .then(function (answer) {
                var table = document.getElementById('payers');
                answer.data.forEach(function (row) {
                    var tr = table.insertRow();
                    [row.AgentUtin, row.AgentName, row.ExpectedMinsCount, row.AvailableAsstm].forEach(function (value) { tr.insertCell().textContent = value; });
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
    </script>
</body>
</html>
