<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RegistrationPage.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.RegistrationPage" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Registration</title></head>
<body>
    <form id="formPage" runat="server">
        <div id="form1" runat="server">
            <asp:Label ID="LblGudMsg" runat="server" />
            <asp:Label ID="lblBadMessage" runat="server" />
            <asp:Button ID="BtnTriggerMsg" runat="server" Text="OK" />
            <asp:DropDownList ID="ddlselecttype" runat="server">
                <asp:ListItem Text="Individual" Value="Individual" />
                <asp:ListItem Text="Organization" Value="Organization" />
                <asp:ListItem Text="Adhoc" Value="Adhoc" />
            </asp:DropDownList>
            <asp:Panel ID="PhPhoneNo" runat="server" />
            <asp:Panel ID="PhCacNo" runat="server">
                <asp:Button ID="BtnSearchCAC" runat="server" Text="Search" />
            </asp:Panel>
            <asp:Panel ID="PhIndividualInfo" runat="server" />
            <asp:Panel ID="PhIncorporatedInfo" runat="server" />
            <asp:Panel ID="PhAdhoc" runat="server" />
            <asp:Panel ID="PhSubmitBtn" runat="server" />
        </div>
    </form>
</body>
</html>
