<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MapCategoriesWithMda.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.MapCategoriesWithMda" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Map business types to an agency</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Text="2" Visible="false" />
        <asp:PlaceHolder ID="PlaceHarmForMins" runat="server">
            <asp:DropDownList ID="Ddlmda" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Ddlmda_OnSelectedIndexChanged" />
        </asp:PlaceHolder>
        <asp:DropDownList ID="DdlCatName" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlCatName_SelectedIndexChanged" />
        <asp:Repeater ID="VwRevenueListRepeater" runat="server">
            <ItemTemplate>
                <div class="businesstype">
                    <asp:CheckBox ID="chkRow" runat="server" />
                    <asp:Label ID="lblBusinessTypeId" runat="server" Text='<%# Eval("BusinessTypeId") %>' Visible="false" />
                    <asp:Label ID="lblBusinessTypeName" runat="server" Text='<%# Eval("BusinessTypeName") %>' />
                </div>
            </ItemTemplate>
        </asp:Repeater>
        <asp:Button ID="BtnAddNew" runat="server" Text="Map selected business types" OnClick="BtnAddNew_OnClick" />
        <asp:Label ID="LblGudMsg" runat="server" />
        <asp:Label ID="lblBadMessage" runat="server" />
        <asp:Button ID="BtnTriggerMsg" runat="server" Text="OK" />
        <script>
            function ShowPopupGud() { alert(document.getElementById('LblGudMsg').textContent); }
            function ShowPopupBad() { alert(document.getElementById('lblBadMessage').textContent); }
        </script>
    </form>
</body>
</html>
