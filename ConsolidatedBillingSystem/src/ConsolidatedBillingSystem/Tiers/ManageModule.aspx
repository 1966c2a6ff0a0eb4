<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ManageModule.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.ManageModule" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Manage modules</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblUserName" runat="server" />
        <asp:Label ID="LlbModuleID" runat="server" Visible="false" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Label ID="lblBadMessage" runat="server" />
        <asp:Label ID="LblGudMsg" runat="server" />
        <asp:Label ID="lblCurrentUserName" runat="server" />
        User: <asp:Label ID="lblUserNameFromDb" runat="server" /> (<asp:Label ID="lblUserNameFromDbId" runat="server" />)
        <asp:Label ID="lblCurrentFullName" runat="server" />
        Level: <asp:Label ID="CurrentUserRole" runat="server" /> <asp:DropDownList ID="DdlUserLevel" runat="server" Enabled="false" />
        <asp:HiddenField ID="HdfPanelID" runat="server" />
        <asp:HiddenField ID="HdfCurrentPanelID" runat="server" />
        <h3>Current modules</h3>
        <asp:Repeater ID="rptCurrentPanel" runat="server">
            <ItemTemplate>
                <div><input type="checkbox" id="chkItems" runat="server" />
                    <asp:Label ID="lblCurrentPanelId" runat="server" Text='<%# Eval("PanelID") %>' /> <%# Eval("PanelName") %></div>
            </ItemTemplate>
        </asp:Repeater>
        <input type="button" id="btnupdateCurrentModule" runat="server" value="Remove selected" onclick="post('btnupdateCurrentModulePostBack')" />
        <asp:Button ID="btnupdateCurrentModulePostBack" runat="server" Text="Remove" OnClick="btnupdateCurrentModulePostBack_Click" />
        <h3>Available modules</h3>
        <asp:Repeater ID="rptAvailablePanel" runat="server">
            <ItemTemplate>
                <div><input type="checkbox" id="chkItemss" runat="server" />
                    <asp:Label ID="lblAvailablePanelId" runat="server" Text='<%# Eval("PanelID") %>' /> <%# Eval("PanelName") %></div>
            </ItemTemplate>
        </asp:Repeater>
        <input type="button" id="btnAddModule" runat="server" value="Add selected" onclick="post('btnAddModulePostBack')" />
        <asp:Button ID="btnAddModulePostBack" runat="server" Text="Add" OnClick="btnAddModulePostBack_Click" />
        <input type="button" id="btnAllModules" runat="server" value="All modules" onclick="post('btnAllModulesPostBack')" />
        <asp:Button ID="btnAllModulesPostBack" runat="server" Text="All" OnClick="btnAllModulesPostBack_Click" />
        <input type="button" id="btnResetModules" runat="server" value="Reset" onclick="post('btnResetModulesPostBack_Click')" />
        <asp:Button ID="btnResetModulesPostBack_Click" runat="server" Text="Reset list" OnClick="btnResetModulesPostBack_Click_Click" />
    </form>
    <script>
        function post(button) { document.getElementById(button).click(); }
        function ShowPopupGud() { alert(document.getElementById('LblGudMsg').innerText); }
        function ShowPopupBad() { alert(document.getElementById('lblBadMessage').innerText); }
    </script>
</body>
</html>
