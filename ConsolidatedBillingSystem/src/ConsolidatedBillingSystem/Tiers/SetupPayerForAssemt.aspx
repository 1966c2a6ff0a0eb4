<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SetupPayerForAssemt.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.SetupPayerForAssemt" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Payer setups</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Label ID="LblGudMsg" runat="server" />
        <asp:Label ID="lblBadMessage" runat="server" />
        <asp:Button ID="BtnTrigger" runat="server" Text="OK" OnClick="BtnTrigger_OnClick" />
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Text="3" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:Label ID="LblAssCurYrID" runat="server" Visible="false" />
        <asp:Label ID="LblAssCurYr" runat="server" Visible="false" />
        <asp:Label ID="LblPayerSetupApprovalCode" runat="server" Visible="false" />
        <asp:HiddenField ID="HfAssYr" runat="server" />
        <asp:HiddenField ID="HfAssYrID" runat="server" />
        <asp:HiddenField ID="HfAgentExistUtin" runat="server" />
        <asp:Panel ID="PanelRecordView" runat="server">
            <asp:DropDownList ID="DdlPayer" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlPayer_OnSelectedIndexChanged" />
            <asp:Label ID="Label2" runat="server" Text="Year" />
            <asp:DropDownList ID="ddlyear" runat="server" />
            <asp:Label ID="Label3" runat="server" Text="Month" />
            <asp:DropDownList ID="ddlmonth" runat="server" />
            <asp:LinkButton ID="BtnAddMore" runat="server" Text="Add more setups" OnClick="BtnAddMore_OnClick" />
            <asp:Button ID="BtnAddNew" runat="server" Text="New payer setup" OnClick="BtnAddNew_OnClick" />
            <asp:Label ID="ChosenAgentUtin" runat="server" />
            <table>
                <asp:Repeater ID="rtpAssedPayerExist" runat="server" OnItemCommand="rtpAssedPayerExist_OnItemCommand">
                    <ItemTemplate>
                        <tr>
                            <td><%# Eval("AgentName") %></td>
                            <td><%# Eval("AgentUTIN") %></td>
                            <td><%# Eval("RevenueName") %></td>
                            <td><%# Eval("CategoryName") %></td>
                            <td><%# Eval("CategoryType") %></td>
                            <td><%# Eval("Location") %></td>
                            <td><%# Eval("RevLocAddress") %></td>
                            <td><%# Eval("FileNumber") %></td>
                            <td><%# Eval("Quantity") %></td>
                            <td><%# Eval("Amount", "{0:N2}") %></td>
                            <td><%# Eval("UnpaidLiabilities", "{0:N2}") %></td>
                            <td><%# Eval("TaxYear") %></td>
                            <td><%# Eval("Status") %></td>
                            <td><asp:LinkButton ID="lnkEdit" runat="server" Text="Edit" CommandName="EditRow" CommandArgument='<%# Eval("RevPayerID") %>' /></td>
                        </tr>
                    </ItemTemplate>
                </asp:Repeater>
            </table>
        </asp:Panel>
        <asp:Panel ID="PanelEditRecord" runat="server">
            <asp:Label ID="LblEditMsg" runat="server" />
            <asp:Button ID="BtntrigerReturn" runat="server" Text="Back" OnClick="BtntrigerReturn_OnClick" />
            <asp:HiddenField ID="USERIDD" runat="server" />
            <asp:Label ID="LblExitRevPayerID" runat="server" />
            <asp:Panel ID="PanelSetupPayer" runat="server">
                <asp:DropDownList ID="DdlPayerExit" runat="server" />
                <asp:Label ID="LblRevNameInterID" runat="server" />
                <asp:TextBox ID="TxtLocAdd" runat="server" />
                <asp:TextBox ID="TxbFileNo" runat="server" />
                <asp:DropDownList ID="DdlRevName" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlRevName_OnSelectedIndexChanged" />
                <asp:Label ID="LblRevNameInter" runat="server" />
                <asp:HiddenField ID="HfRevName" runat="server" />
                <asp:HiddenField ID="HfRevNameValue" runat="server" />
                <asp:DropDownList ID="catname" runat="server" AutoPostBack="true" OnSelectedIndexChanged="catname_OnSelectedIndexChanged" />
                <asp:HiddenField ID="Hfcatname" runat="server" />
                <asp:HiddenField ID="HfcatnameValue" runat="server" />
                <asp:DropDownList ID="catgrpname" runat="server" AutoPostBack="true" OnSelectedIndexChanged="catgrpname_OnSelectedIndexChanged" />
                <asp:HiddenField ID="Hfcatgrpname" runat="server" />
                <asp:HiddenField ID="HfcatgrpnameValue" runat="server" />
                <asp:Panel ID="PanelOdaSet" runat="server">
                    <asp:DropDownList ID="DdlLocal" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlLocal_OnSelectedIndexChanged" />
                    <asp:HiddenField ID="HfselectedDdlLocal" runat="server" />
                    <asp:HiddenField ID="HfselectedDdlLocalValue" runat="server" />
                    <asp:DropDownList ID="DdlFreName" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlFreName_OnSelectedIndexChanged" />
                    <asp:HiddenField ID="HfDdlFreName" runat="server" />
                    <asp:HiddenField ID="HfDdlFreNameValue" runat="server" />
                    <asp:DropDownList ID="DdlAmount" runat="server" />
                    <asp:HiddenField ID="HfDdlAmount" runat="server" />
                    <asp:HiddenField ID="HfDdlAmountValue" runat="server" />
                    <asp:TextBox ID="txtAmount" runat="server" />
                    <asp:Label ID="LblAmtbyQuatity" runat="server" />
                    <asp:HiddenField ID="HfAmtbyQuatity" runat="server" />
                    <asp:Panel ID="PanelQuantity" runat="server">
                        <asp:TextBox ID="TxtQty" runat="server" />
                    </asp:Panel>
                    <asp:TextBox ID="TxtlblNote" runat="server" />
                </asp:Panel>
                <asp:PlaceHolder ID="PlcHodacatonly" runat="server" />
            </asp:Panel>
            <asp:Button ID="Btnupdate" runat="server" Text="Update" OnClick="Btnupdate_OnClick" />
            <asp:Button ID="BtnDelete" runat="server" Text="Delete" OnClick="BtnDelete_OnClick" />
        </asp:Panel>
    </form>
    <script>
        function ShowPopupGud() { alert(document.getElementById('LblGudMsg').innerText); }
        function ShowPopupBad() { alert(document.getElementById('lblBadMessage').innerText); }
        // Each list's chosen text and value go into its two hidden fields; the amount times the quantity too.
        function syncPair(list, text, value) {
            var l = document.getElementById(list);
            if (!l || l.selectedIndex < 0) return;
            document.getElementById(text).value = l.options[l.selectedIndex].text;
            document.getElementById(value).value = l.options[l.selectedIndex].value;
        }
        function syncHidden() {
            syncPair('DdlRevName', 'HfRevName', 'HfRevNameValue');
            syncPair('catname', 'Hfcatname', 'HfcatnameValue');
            syncPair('catgrpname', 'Hfcatgrpname', 'HfcatgrpnameValue');
            syncPair('DdlLocal', 'HfselectedDdlLocal', 'HfselectedDdlLocalValue');
            syncPair('DdlFreName', 'HfDdlFreName', 'HfDdlFreNameValue');
            syncPair('DdlAmount', 'HfDdlAmount', 'HfDdlAmountValue');
            var amount = document.getElementById('HfDdlAmount'), qty = document.getElementById('TxtQty');
            if (amount && qty) {
                document.getElementById('HfAmtbyQuatity').value = ((parseFloat(amount.value) || 0) * (parseFloat(qty.value) || 1)).toFixed(2);
            }
        }
        document.addEventListener('change', syncHidden);
        window.addEventListener('load', syncHidden);
    </script>
</body>
</html>
