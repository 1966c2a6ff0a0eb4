<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EditUpdatePayerDetails.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.EditUpdatePayerDetails" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Edit payer details</title></head>
<body>
    <form id="formPage" runat="server">
        <div id="Form1" runat="server">
            <asp:Label ID="LblMsg" runat="server" />
            <asp:Label ID="LblGudMsg" runat="server" />
            <asp:Label ID="lblBadMessage" runat="server" />
            <asp:Label ID="LblUserName" runat="server" Visible="false" />
            <asp:Label ID="LlbModuleID" runat="server" Text="3" Visible="false" />
            <asp:TextBox ID="txtPayerUtin" runat="server" />
            <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
            <asp:Panel ID="PhPayerEdited" runat="server">
                <asp:Label ID="lblName" runat="server" />
                <asp:Label ID="lblAddress" runat="server" />
                <asp:Label ID="lblTelephones" runat="server" />
                <asp:Label ID="lblEmail" runat="server" />
                <asp:Label ID="lblLgaName" runat="server" />
                <asp:Label ID="lblLgaId" runat="server" Visible="false" />
                <asp:TextBox ID="txtSalutation" runat="server" />
                <asp:TextBox ID="txtPayerName" runat="server" />
                <asp:TextBox ID="txtAddress" runat="server" />
                <asp:TextBox ID="txtPhone" runat="server" />
                <asp:TextBox ID="txtEmail" runat="server" />
                <asp:DropDownList ID="DdlLga" runat="server" />
                <input type="button" id="BtnUpdate" runat="server" value="Update" onclick="document.getElementById('BtnUpdates').click();" />
                <asp:Button ID="BtnUpdates" runat="server" Text="Save" OnClick="BtnUpdates_OnClick" />
            </asp:Panel>
        </div>
    </form>
</body>
</html>
