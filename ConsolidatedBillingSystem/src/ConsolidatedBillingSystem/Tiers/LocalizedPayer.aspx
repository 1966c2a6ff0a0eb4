<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LocalizedPayer.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.LocalizedPayer" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Absorb payers</title></head>
<body>
    <form id="formPage" runat="server">
        <div id="form1" runat="server">
            <asp:Label ID="LblMsg" runat="server" />
            <asp:Label ID="LblGudMsg" runat="server" />
            <asp:Label ID="lblBadMessage" runat="server" />
            <asp:Button ID="BtnTriggerMsg" runat="server" Text="OK" />
            <asp:Label ID="LblUserName" runat="server" Visible="false" />
            <asp:Label ID="LlbModuleID" runat="server" Text="3" Visible="false" />
            <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
            <asp:Label ID="LblMinID" runat="server" Visible="false" />
            <asp:PlaceHolder ID="PlaceHodaRegisterPayer" runat="server">
                <a href="<%= ResolveUrl("~/Registration") %>">Register a new payer</a>
            </asp:PlaceHolder>
            <asp:PlaceHolder ID="PlaceHolderMappedPayer" runat="server">
                <a href="<%= ResolveUrl("~/ViewAbsorbPayer") %>">The agency's payers</a>
            </asp:PlaceHolder>
            <asp:Label ID="Lblpayaname" runat="server" Visible="false" />
            <asp:Label ID="Lblpayaid" runat="server" Visible="false" />
            <asp:Label ID="Lblpayautin" runat="server" Visible="false" />
            <asp:Label ID="Lblbuscoyid" runat="server" Visible="false" />
            <asp:Label ID="LblgaId" runat="server" Visible="false" />
            <asp:Label ID="LblEmail" runat="server" Visible="false" />
            <asp:Label ID="LblPhone" runat="server" Visible="false" />
            <asp:Label ID="TxtLocAdd" runat="server" Visible="false" />
            <asp:HiddenField ID="hfSelectedPayer" runat="server" />
            <table id="agents"></table>
            <% if (AssessmentType() != "HideFirstBtn") { %><asp:Button ID="BtnMap" runat="server" Text="Map" OnClick="BtnMap_Click" /><% } %>
            <% if (AssessmentType() != "HideSecondBtn") { %><asp:Button ID="BtnAddMap" runat="server" Text="Map for addendum assessment" OnClick="BtnAddMap_OnClick" /><% } %>
        </div>
    </form>
    <script>
        function ShowPopupGud() { alert(document.getElementById('LblGudMsg').innerText); }
        function ShowPopupBad() { alert(document.getElementById('lblBadMessage').innerText); }
        // The state's registered payers, from the registry, to tick; the ticked UTINs go in hfSelectedPayer.
        fetch('<%= LocalizedPath %>').then(function (r) { return r.json(); }).then(function (result) {
            var table = document.getElementById('agents');
            (result.data || []).forEach(function (p) {
                var row = table.insertRow();
                row.insertCell().innerHTML = '<input type="checkbox" class="payer">';
                row.cells[0].firstChild.value = p.PayerUtin;
                [p.PayerName, p.PayerUtin, p.Address, p.Phone, p.Email, p.BusinessTypeName].forEach(function (v) { row.insertCell().textContent = v == null ? '' : v; });
            });
        });
        document.getElementById('formPage').addEventListener('submit', function () {
            var ticked = Array.prototype.map.call(document.querySelectorAll('input.payer:checked'), function (c) { return c.value; });
            document.getElementById('hfSelectedPayer').value = JSON.stringify(ticked);
        });
    </script>
</body>
</html>
