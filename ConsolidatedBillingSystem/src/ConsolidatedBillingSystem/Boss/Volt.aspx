<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Login.aspx.cs" Inherits="ConsolidatedBillingSystem.Boss.Volt" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Sign in</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Label ID="LblgeturlInstcode" runat="server" Visible="false" />
        <asp:PlaceHolder ID="PlaceHolderState" runat="server">
            <asp:DropDownList ID="DdlSateName" runat="server" />
        </asp:PlaceHolder>
        <asp:TextBox ID="txtUsername" runat="server" />
        <asp:TextBox ID="txtpassword" runat="server" TextMode="Password" />
        <asp:CheckBox ID="rememberme" runat="server" />
        <asp:Button ID="Btnlogin" runat="server" Text="Sign in" OnClick="Btnlogin_Click" />
        <asp:Button ID="Button1" runat="server" Text="Cancel" OnClick="Button1_Click" />
    </form>
</body>
</html>
