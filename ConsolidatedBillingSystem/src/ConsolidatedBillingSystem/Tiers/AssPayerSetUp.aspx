<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AssPayerSetUp.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.AssPayerSetUp" ClientIDMode="Static" EnableEventValidation="false" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Payer setup</title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Label ID="LblEditMsg" runat="server" />
        <asp:Label ID="lblBadMessage" runat="server" />
        <asp:Label ID="lblBadMessages" runat="server" />
        <asp:Label ID="LblGudMsg" runat="server" />
        <asp:Button ID="BtnTrigger" runat="server" Text="Go to payer setups" OnClick="BtnTrigger_OnClick" />
        <asp:Button ID="BtnTriggers" runat="server" Text="OK" OnClick="BtnTriggers_OnClick" />
        <asp:Button ID="BtntrigerReturn" runat="server" Text="Cancel" OnClick="BtntrigerReturn_OnClick" />
        <asp:Button ID="BtnReloadPage" runat="server" Text="Start again" OnClick="BtnReloadPage_OnClick" />
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Text="3" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:HiddenField ID="USERIDD" runat="server" />
        <asp:Label ID="LblRevenueID" runat="server" Visible="false" />
        <asp:Label ID="LblExitRevPayerID" runat="server" Visible="false" />
        <asp:Label ID="LblAssCurYrID" runat="server" Visible="false" />
        <asp:Label ID="LblAssCurYr" runat="server" Visible="false" />
        <asp:Label ID="LblTotal" runat="server" Visible="false" />
        <asp:Label ID="LblTotalOutstanding" runat="server" Visible="false" />
        <asp:Label ID="LblTotalBalances" runat="server" Visible="false" />
        <asp:Label ID="LblSignatureSettings" runat="server" Visible="false" />
        <asp:Label ID="LblAssessmentApprovalCode" runat="server" Visible="false" />
        <asp:Label ID="LblPayerSetupApprovalCode" runat="server" Visible="false" />
        <asp:Label ID="Label1" runat="server" Visible="false" />
        <asp:HiddenField ID="HiddenField1" runat="server" />
        <asp:Panel ID="PanelSetupPayer" runat="server">
            <asp:DropDownList ID="DdlPayer" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlPayer_SelectedIndexChanged" />
            <asp:Label ID="LblRevNameInterID" runat="server" Visible="false" />
            <asp:Label ID="LblgaId" runat="server" />
            <asp:Label ID="LblEmail" runat="server" />
            <asp:Label ID="LblPhone" runat="server" />
            <asp:HiddenField ID="HfPayerUtin" runat="server" />
            <asp:TextBox ID="TxtLocAdd" runat="server" />
            <asp:TextBox ID="txtBusTypeName" runat="server" />
            <asp:TextBox ID="TxbFileNo" runat="server" />
            <asp:DropDownList ID="DdlRevName" runat="server" OnSelectedIndexChanged="DdlRevName_SelectedIndexChanged" onchange="revenueChanged(this)" />
            <asp:Label ID="LblRevNameInter" runat="server" />
            <asp:HiddenField ID="HfRevName" runat="server" />
            <asp:HiddenField ID="HfRevNameValue" runat="server" />
            <asp:PlaceHolder ID="PlcHodacatonly" runat="server">
                <asp:DropDownList ID="catname" runat="server" OnSelectedIndexChanged="catname_SelectedIndexChanged" onchange="categoryChanged(this)" />
                <asp:HiddenField ID="Hfcatname" runat="server" />
                <asp:HiddenField ID="HfcatnameValue" runat="server" />
                <asp:DropDownList ID="catgrpname" runat="server" OnSelectedIndexChanged="catgrpname_SelectedIndexChanged" onchange="subCategoryChanged(this)" />
                <asp:HiddenField ID="Hfcatgrpname" runat="server" />
                <asp:HiddenField ID="HfcatgrpnameValue" runat="server" />
            </asp:PlaceHolder>
        </asp:Panel>
        <asp:Panel ID="PanelOdaSet" runat="server">
            <asp:DropDownList ID="DdlLocal" runat="server" OnSelectedIndexChanged="DdlLocal_SelectedIndexChanged" onchange="locationChanged(this)" />
            <asp:HiddenField ID="HfselectedDdlLocal" runat="server" />
            <asp:HiddenField ID="HfselectedDdlLocalValue" runat="server" />
            <asp:DropDownList ID="DdlFreName" runat="server" OnSelectedIndexChanged="DdlFreName_OnSelectedIndexChanged" onchange="frequencyChanged(this)" />
            <asp:HiddenField ID="HfDdlFreName" runat="server" />
            <asp:HiddenField ID="HfDdlFreNameValue" runat="server" />
            <asp:DropDownList ID="DdlAmount" runat="server" onchange="amountChanged()" />
            <asp:HiddenField ID="HfDdlAmount" runat="server" />
            <asp:HiddenField ID="HfDdlAmountValue" runat="server" />
            <asp:TextBox ID="txtAmount" runat="server" />
            <asp:Label ID="LblAmtbyQuatity" runat="server" />
            <asp:HiddenField ID="HfAmtbyQuatity" runat="server" />
            <asp:Panel ID="PanelQuantity" runat="server">
                <asp:TextBox ID="TxtQty" runat="server" OnTextChanged="TxtQty_OnTextChanged" onchange="amountChanged()" />
            </asp:Panel>
            <asp:TextBox ID="TxtlblNote" runat="server" />
        </asp:Panel>
        <asp:Button ID="BtnSubPayment" runat="server" Text="Calculate" OnClick="BtnSubPayment_OnClick" />
        <asp:Button ID="BtnSave" runat="server" Text="Add" OnClick="BtnSave_Click" />
        <asp:Button ID="Btnbulk" runat="server" Text="Submit" OnClick="Btnbulk_Click" />
        <asp:Button ID="BtnReturn" runat="server" Text="Return" OnClick="BtnReturn_OnClick" />
        <asp:PlaceHolder ID="PlaceHodaHeading" runat="server" />
        <asp:PlaceHolder ID="PlaceHolderGrid" runat="server">
            <table>
                <asp:Repeater ID="GridViewPayer" runat="server" OnItemCommand="GridViewPayer_OnItemCommand" OnItemDataBound="GridViewPayer_OnItemDataBound">
                    <ItemTemplate>
                        <tr>
                            <td><%# Eval("AgentName") %></td>
                            <td><%# Eval("RevenueName") %></td>
                            <td><%# Eval("CategoryName") %></td>
                            <td><%# Eval("CategoryType") %></td>
                            <td><%# Eval("Location") %></td>
                            <td><%# Eval("Alias") %></td>
                            <td><%# Eval("OriginalAmt") %></td>
                            <td><%# Eval("Quantity") %></td>
                            <td><%# Eval("Amount") %></td>
                            <td><%# Eval("UnpaidLiabilities") %></td>
                            <td>
                                <asp:HiddenField ID="HiddenGenPk" runat="server" Value='<%# Eval("pk") %>' />
                                <asp:Button ID="BtnDeleteRow" runat="server" Text="Remove" CommandName="DeleteRow" />
                            </td>
                        </tr>
                    </ItemTemplate>
                </asp:Repeater>
            </table>
        </asp:PlaceHolder>
        <asp:Panel ID="PanelExist" runat="server">
            <asp:PlaceHolder ID="PlaceHoldaexist" runat="server">
                <asp:Label ID="Label4" runat="server" />
            </asp:PlaceHolder>
            <asp:GridView ID="GridViewAssRepos" runat="server" AutoGenerateColumns="false" DataKeyNames="AgentUTIN" ShowFooter="true">
                <Columns>
                    <asp:TemplateField>
                        <ItemTemplate>
                            <asp:Label ID="lblMyId" runat="server" Text='<%# Eval("RevenueID") %>' />
                            <asp:Label ID="LblsrevlocID" runat="server" Text='<%# Eval("RevdespID") %>' />
                            <asp:Label ID="LblRevPayerId" runat="server" Text='<%# Eval("RevPayerID") %>' />
                        </ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField>
                        <ItemTemplate>
                            <asp:Label ID="lblrevname" runat="server" Text='<%# Eval("RevenueName") %>' />
                            <asp:Label ID="lblAliasname" runat="server" Text='<%# Eval("Alias") %>' />
                        </ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField>
                        <ItemTemplate>
                            <asp:Label ID="LblLocationNames" runat="server" Text='<%# Eval("LocationName") %>' />
                            <asp:Label ID="Lblrevlocaddrs" runat="server" Text='<%# Eval("RevLocAddress") %>' />
                        </ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField>
                        <ItemTemplate><asp:Label ID="lblamt" runat="server" Text='<%# Eval("Amount") %>' /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField>
                        <ItemTemplate><asp:Label ID="lblAmountUnpaid" runat="server" Text='<%# Eval("UnpaidLiabilities") %>' /></ItemTemplate>
                    </asp:TemplateField>
                </Columns>
            </asp:GridView>
        </asp:Panel>
    </form>
    <script>
        function ShowPopupGud() { alert(document.getElementById('LblGudMsg').innerText); }
        function ShowPopupBad() { alert(document.getElementById('lblBadMessage').innerText); }
        function btnShowPopupBads() { alert(document.getElementById('lblBadMessages').innerText); }

        function pageMethod(name, args) {
            return fetch('<%= ResolveUrl("~/Tiers/AssPayerSetUp.aspx/") %>' + name, {
                method: 'POST', headers: { 'Content-Type': 'application/json; charset=utf-8' }, body: JSON.stringify(args)
            }).then(function (r) { return r.json(); }).then(function (r) { return r.d || []; });
        }
        function value(id) { return parseInt(document.getElementById(id).value, 10) || 0; }
        function keep(select, textId, valueId) {
            var option = select.options[select.selectedIndex];
            document.getElementById(textId).value = option && option.value ? option.text : '';
            document.getElementById(valueId).value = option ? option.value : '';
        }
        function fill(id, items, prompt) {
            var select = document.getElementById(id);
            select.options.length = 0;
            if (prompt) select.add(new Option(prompt, ''));
            items.forEach(function (i) { if (i.Value !== undefined) select.add(new Option(i.Text, i.Value)); });
            select.disabled = false;
            return select;
        }
        function revenueChanged(select) {
            keep(select, 'HfRevName', 'HfRevNameValue');
            pageMethod('PopulateCategory', { revenueNameId: value('DdlRevName') })
                .then(function (items) { fill('catname', items, '-- Select Category Name --'); });
        }
        function categoryChanged(select) {
            keep(select, 'Hfcatname', 'HfcatnameValue');
            pageMethod('PopulateSubCategory', { categoryNameId: value('catname') })
                .then(function (items) { fill('catgrpname', items, '-- Select Sub Category Name --'); });
        }
        function subCategoryChanged(select) {
            keep(select, 'Hfcatgrpname', 'HfcatgrpnameValue');
            pageMethod('PopulateLocationName', { cRevenueId: value('DdlRevName'), cCategoryId: value('catname'), cCategoryTypeId: value('catgrpname') })
                .then(function (items) { fill('DdlLocal', items, '-- Select Location Name --'); });
        }
        function locationChanged(select) {
            keep(select, 'HfselectedDdlLocal', 'HfselectedDdlLocalValue');
            pageMethod('PopulateFrequencyName', { cCategoryId: value('catname'), cCategoryTypeId: value('catgrpname'), cRevenueId: value('DdlRevName'), cLocalId: value('DdlLocal') })
                .then(function (items) { fill('DdlFreName', items, '-- Select Frequency Name --'); });
        }
        function frequencyChanged(select) {
            keep(select, 'HfDdlFreName', 'HfDdlFreNameValue');
            pageMethod('PopulateAmountName', { cCategoryId: value('catname'), cCategoryTypeId: value('catgrpname'), cRevenueId: value('DdlRevName'), cLocalId: value('DdlLocal'), cfreqcode: value('DdlFreName') })
                .then(function (items) { fill('DdlAmount', items); amountChanged(); });
        }
        function amountChanged() {
            var select = document.getElementById('DdlAmount');
            keep(select, 'HfDdlAmount', 'HfDdlAmountValue');
            var qty = parseInt(document.getElementById('TxtQty') ? document.getElementById('TxtQty').value : '', 10) || 1;
            var amount = (parseFloat(document.getElementById('HfDdlAmount').value) || 0) * qty;
            document.getElementById('HfAmtbyQuatity').value = amount;
            document.getElementById('LblAmtbyQuatity').innerText = amount;
        }
    </script>
</body>
</html>
