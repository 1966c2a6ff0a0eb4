<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RecoveryPassword.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.RecoveryPassword" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Recover password</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Label ID="LblgeturlInstcode" runat="server" Visible="false" />
        <asp:Label ID="LbluseUrl" runat="server" Visible="false" />
        <asp:Label ID="LblstateCode" runat="server" Visible="false" />
        <asp:Panel ID="PanelRecovepas" runat="server">
            <asp:PlaceHolder ID="PlaceHolderState" runat="server">
                <asp:DropDownList ID="DdlSateName" runat="server" />
            </asp:PlaceHolder>
            User name: <asp:TextBox ID="Txtrecover" runat="server" />
            <asp:Button ID="BtnRecoverPwd" runat="server" Text="Lost Password" OnClick="BtnRecoverPwd_OnClick" />
        </asp:Panel>
        <a href="<%= ResolveUrl("~/Loginn") %>">Back to Sign in</a>
    </form>
</body>
</html>
