<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ChangedPassword.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.ChangedPassword" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Reset password</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Label ID="LblgeturlInstcode" runat="server" Visible="false" />
        <asp:Label ID="LbluseUrl" runat="server" Visible="false" />
        <asp:Label ID="LblstateCode" runat="server" Visible="false" />
        <asp:Label ID="LlbUserID" runat="server" Visible="false" />
        <asp:Label ID="Lbloldpass" runat="server" Visible="false" />
        <asp:Panel ID="PanelRecovepas" runat="server">
            User name: <asp:Label ID="txtUsername" runat="server" />
            <asp:PlaceHolder ID="PlaceHolderState" runat="server">
                <asp:DropDownList ID="DdlSateName" runat="server" />
            </asp:PlaceHolder>
            Old password: <input type="password" id="txtoldpassword" runat="server" />
            New password: <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
            Confirm: <asp:TextBox ID="txtveripassword" runat="server" TextMode="Password" />
        </asp:Panel>
        <asp:Panel ID="PanelHodaRecaBtn" runat="server">
            <asp:Button ID="Btnlogin" runat="server" Text="Change password" OnClick="Btnlogin_OnClick" />
        </asp:Panel>
        <a href="<%= ResolveUrl("~/Loginn") %>">Back to Sign in</a>
    </form>
</body>
</html>
