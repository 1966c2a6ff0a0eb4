<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RegisterAddendumAssessment.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.RegisterAddendumAssessment" EnableEventValidation="false" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Addendum assessment</title>
    <script>
        function ShowPopupGud() { alert(document.getElementById('LblGudMsg').innerText); }
        function ShowPopupBad() { alert(document.getElementById('lblBadMessage').innerText); }
        function el(id) { return document.getElementById(id); }
        function val(id) { return parseInt(el(id).value || '0', 10); }
        // Calls a page method of this page and fills the list with the items (Text, Value) it returns.
        function fill(method, data, listId) {
            fetch('<%= ResolveUrl("~/Tiers/RegisterAddendumAssessment.aspx") %>/' + method, {
                method: 'POST', headers: { 'Content-Type': 'application/json' }, body: JSON.stringify(data)
            }).then(function (r) { return r.json(); }).then(function (j) {
                var list = el(listId);
                list.innerHTML = '<option value="">-- Select --</option>';
                (j.d || []).forEach(function (item) { if (item.Value !== undefined) list.add(new Option(item.Text, item.Value)); });
            });
        }
        function keep(list, textId, valueId) {
            el(textId).value = list.selectedIndex > 0 ? list.options[list.selectedIndex].text : '';
            el(valueId).value = list.value;
        }
        function revChanged(list) {
            keep(list, 'HfRevName', 'HfRevNameValue');
            fill('PopulateCategory', { revenueNameId: val('HfRevNameValue') }, 'catname');
        }
        function catChanged(list) {
            keep(list, 'Hfcatname', 'HfcatnameValue');
            fill('PopulateSubCategory', { categoryNameId: val('HfcatnameValue') }, 'catgrpname');
        }
        function typeChanged(list) {
            keep(list, 'Hfcatgrpname', 'HfcatgrpnameValue');
            fill('PopulateLocationName', { cRevenueId: val('HfRevNameValue'), cCategoryId: val('HfcatnameValue'), cCategoryTypeId: val('HfcatgrpnameValue') }, 'DdlLocal');
        }
        function localChanged(list) {
            keep(list, 'HfselectedDdlLocal', 'HfselectedDdlLocalValue');
            fill('PopulateFrequencyName', { cCategoryId: val('HfcatnameValue'), cCategoryTypeId: val('HfcatgrpnameValue'), cRevenueId: val('HfRevNameValue'), cLocalId: val('HfselectedDdlLocalValue') }, 'DdlFreName');
        }
        function freqChanged(list) {
            keep(list, 'HfDdlFreName', 'HfDdlFreNameValue');
            fill('PopulateAmountName', { cCategoryId: val('HfcatnameValue'), cCategoryTypeId: val('HfcatgrpnameValue'), cRevenueId: val('HfRevNameValue'), cLocalId: val('HfselectedDdlLocalValue'), cfreqcode: val('HfDdlFreNameValue') }, 'DdlAmount');
        }
        function amountChanged() {
            keep(el('DdlAmount'), 'HfDdlAmount', 'HfDdlAmountValue');
            var qty = el('TxtQty') ? parseInt(el('TxtQty').value || '1', 10) : 1;
            el('HfAmtbyQuatity').value = el('HfDdlAmount').value ? (parseFloat(el('HfDdlAmount').value) * qty).toString() : '';
            el('LblAmtbyQuatity').innerText = el('HfAmtbyQuatity').value;
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="lblBadMessage" runat="server" />
        <asp:Label ID="LblGudMsg" runat="server" />
        <asp:Button ID="BtnTrigger" runat="server" Text="OK" />
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Text="4" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:HiddenField ID="USERIDD" runat="server" />
        <asp:Label ID="LblRevenueID" runat="server" Visible="false" />
        <asp:Label ID="LblSignatureSettings" runat="server" Visible="false" />
        <asp:Label ID="LblEditMsg" runat="server" />
        <asp:Panel ID="PanelSetupPayer" runat="server">
            <asp:Label ID="LblMsg" runat="server" Visible="false" />
            <asp:DropDownList ID="DdlPayer" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlPayer_OnSelectedIndexChanged" />
            <asp:HiddenField ID="HfPayerUtin" runat="server" />
            <asp:Label ID="LblgaId" runat="server" />
            <asp:Label ID="LblEmail" runat="server" />
            <asp:Label ID="LblPhone" runat="server" />
            <asp:TextBox ID="TxtUtin" runat="server" />
            <asp:Label ID="LlocAdd" runat="server" />
            <asp:TextBox ID="TxbFileNo" runat="server" />
            <asp:Label ID="LblAssYear" runat="server" />
            <asp:Label ID="LblAssCurYrID" runat="server" Visible="false" />
            <asp:Label ID="LblAssCurYr" runat="server" />
        </asp:Panel>
        <asp:Panel ID="PanelOdaSet" runat="server">
            <asp:DropDownList ID="DdlRevName" runat="server" onchange="revChanged(this)" />
            <asp:HiddenField ID="HfRevName" runat="server" />
            <asp:HiddenField ID="HfRevNameValue" runat="server" />
            <asp:Label ID="LblRevNameInter" runat="server" />
            <asp:Panel ID="PanelCategorySection" runat="server">
                <asp:DropDownList ID="catname" runat="server" onchange="catChanged(this)" />
                <asp:HiddenField ID="Hfcatname" runat="server" />
                <asp:HiddenField ID="HfcatnameValue" runat="server" />
                <asp:DropDownList ID="catgrpname" runat="server" onchange="typeChanged(this)" />
                <asp:HiddenField ID="Hfcatgrpname" runat="server" />
                <asp:HiddenField ID="HfcatgrpnameValue" runat="server" />
            </asp:Panel>
            <asp:DropDownList ID="DdlLocal" runat="server" onchange="localChanged(this)" />
            <asp:HiddenField ID="HfselectedDdlLocal" runat="server" />
            <asp:HiddenField ID="HfselectedDdlLocalValue" runat="server" />
            <asp:DropDownList ID="DdlFreName" runat="server" onchange="freqChanged(this)" />
            <asp:HiddenField ID="HfDdlFreName" runat="server" />
            <asp:HiddenField ID="HfDdlFreNameValue" runat="server" />
            <asp:DropDownList ID="DdlAmount" runat="server" onchange="amountChanged()" />
            <asp:HiddenField ID="HfDdlAmount" runat="server" />
            <asp:HiddenField ID="HfDdlAmountValue" runat="server" />
            <asp:Panel ID="PanelQuantity" runat="server">
                <asp:TextBox ID="TxtQty" runat="server" onchange="amountChanged()" />
            </asp:Panel>
            <asp:Label ID="LblAmtbyQuatity" runat="server" />
            <asp:HiddenField ID="HfAmtbyQuatity" runat="server" />
            <asp:TextBox ID="txtAmount" runat="server" />
            <asp:TextBox ID="txtAssdAmt" runat="server" />
            <asp:TextBox ID="TxtlblNote" runat="server" />
            <asp:Button ID="BtnSubPayment" runat="server" Text="Compute" OnClick="BtnSubPayment_OnClick" />
            <asp:Button ID="BtnSave" runat="server" Text="Add" OnClick="BtnSave_OnClick" />
        </asp:Panel>
        <asp:PlaceHolder ID="PlcHodacatonly" runat="server" />
        <asp:PlaceHolder ID="PlaceHodaHeading" runat="server" />
        <asp:PlaceHolder ID="PlaceHolderGrid" runat="server">
            <asp:Repeater ID="GridViewPayer" runat="server" OnItemCommand="GridViewPayer_OnItemCommand">
                <ItemTemplate>
                    <asp:Label ID="LblRevID" runat="server" Text='<%# Eval("RevenueID") %>' />
                    <asp:Label ID="LblRevNameSelected" runat="server" Text='<%# Eval("RevenueName") %>' />
                    <asp:Label ID="LblcategoryName" runat="server" Text='<%# Eval("CategoryName") %>' />
                    <asp:Label ID="LblcategoryType" runat="server" Text='<%# Eval("CategoryType") %>' />
                    <%# Eval("Location") %> <%# Eval("Alias") %>
                    <asp:Label ID="lblAmtInputed" runat="server" Text='<%# Eval("Amount") %>' />
                    <asp:Label ID="lblAmountUnpaid" runat="server" Text='<%# Eval("UnpaidLiabilities") %>' />
                    <asp:HiddenField ID="hfrefIdentity" runat="server" Value='<%# Eval("pk") %>' />
                    <asp:HiddenField ID="HiddenGenPk" runat="server" Value='<%# Eval("pk") %>' />
                    <asp:LinkButton ID="LnkDelete" runat="server" CommandName="DeleteRow" Text="Delete" /><br />
                </ItemTemplate>
            </asp:Repeater>
        </asp:PlaceHolder>
        <asp:Label ID="lblTotalAssAmt" runat="server" />
        <asp:Button ID="Btnbulk" runat="server" Text="Save assessment" OnClick="Btnbulk_OnClick" />
        <asp:Button ID="BtnReturn" runat="server" Text="Return" />
        <asp:HiddenField ID="HiddenField1" runat="server" />
        <asp:Label ID="LblExitRevPayerID" runat="server" Visible="false" />
        <asp:PlaceHolder ID="PlaceHoldaexist" runat="server">
            <asp:Panel ID="PanelExist" runat="server">
                <asp:Label ID="Label4" runat="server" />
                <asp:Label ID="LblTotal" runat="server" />
                <asp:Label ID="LblTotalOutstanding" runat="server" />
                <asp:Label ID="LblTotalBalances" runat="server" />
                <asp:GridView ID="GridViewAssRepos" runat="server" />
            </asp:Panel>
        </asp:PlaceHolder>
    </form>
</body>
</html>
