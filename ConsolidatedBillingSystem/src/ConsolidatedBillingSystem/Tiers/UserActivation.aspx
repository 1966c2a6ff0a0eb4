<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UserActivation.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.UserActivation" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Activate account</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Label ID="Lblactivationcode" runat="server" Visible="false" />
        <asp:Label ID="LblgeturlInstcode" runat="server" Visible="false" />
        <asp:Label ID="LlbUserID" runat="server" Visible="false" />
        <asp:Label ID="Lbloldpass" runat="server" Visible="false" />
        <asp:Panel ID="PanelDisabled" runat="server">
            <asp:Panel ID="PanelActiveUser" runat="server">
                User name: <asp:Label ID="TxtUsernames" runat="server" />
                <asp:Panel ID="PhEnterOldPassword" runat="server">
                    Old password: <asp:TextBox ID="Txtoldpwd" runat="server" TextMode="Password" />
                </asp:Panel>
                New password: <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
                Confirm: <asp:TextBox ID="txtveripassword" runat="server" TextMode="Password" />
            </asp:Panel>
            <asp:Panel ID="PanelHodaRecaBtn" runat="server">
                <asp:Button ID="BtnSave" runat="server" Text="Activate" OnClick="BtnSave_OnClick" />
                <input type="reset" id="BtnReset" runat="server" value="Clear" />
            </asp:Panel>
        </asp:Panel>
        <a href="<%= ResolveUrl("~/Loginn") %>">Back to Sign in</a>
    </form>
</body>
</html>
