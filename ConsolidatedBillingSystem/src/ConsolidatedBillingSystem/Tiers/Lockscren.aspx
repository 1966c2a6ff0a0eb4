<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LockScren.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.LockScren" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Locked</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Label ID="LblgeturlInstcode" runat="server" Visible="false" />
        <asp:Label ID="LblUsernames" runat="server" />
        <asp:Label ID="LblUsername" runat="server" />
        Password: <input type="password" id="txtpassword" runat="server" />
        <asp:Button ID="Btnlogin" runat="server" Text="Unlock" OnClick="Btnlogin_OnClick" />
    </form>
</body>
</html>
