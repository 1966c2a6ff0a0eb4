<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ResetPassword.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.ResetPassword" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Reset password</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Label ID="LblgeturlInstcode" runat="server" Visible="false" />
        <asp:Label ID="Lblactivationcode" runat="server" Visible="false" />
        <asp:Label ID="LlbUserID" runat="server" Visible="false" />
        <asp:Panel ID="PanelDisabled" runat="server">
            <asp:PlaceHolder ID="PlaceHolderState" runat="server">
                <asp:DropDownList ID="DdlSateName" runat="server" />
            </asp:PlaceHolder>
            <asp:Panel ID="PanelRecovepas" runat="server">
                User name: <asp:Label ID="TxtUsername" runat="server" />
                New password: <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
                Confirm: <asp:TextBox ID="txtveripassword" runat="server" TextMode="Password" />
            </asp:Panel>
            <asp:Panel ID="PanelHodaRecaBtn" runat="server">
                <asp:Button ID="BtnRecoverPwd" runat="server" Text="Reset password" OnClick="BtnRecoverPwd_OnClick" />
                <input type="reset" id="BtnReset" runat="server" value="Clear" />
            </asp:Panel>
        </asp:Panel>
        <a href="<%= ResolveUrl("~/Loginn") %>">Back to Sign in</a>
    </form>
</body>
</html>
