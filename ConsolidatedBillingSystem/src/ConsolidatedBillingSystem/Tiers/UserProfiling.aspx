<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UserProfiling.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.UserProfiling" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>User profile</title></head>
<body>
    <form id="MainForm" runat="server">
    <div id="Form1" runat="server">
        <asp:Label ID="LblUserName" runat="server" />
        <asp:Label ID="LlbModuleID" runat="server" Visible="false" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Label ID="lblBadMessage" runat="server" />
        <asp:Label ID="LblGudMsg" runat="server" />
        <%-- A new account's password until it is activated (UserActivation checks it). --%>
        <asp:Label ID="LblPwdHardCode" runat="server" Text="password" Visible="false" EnableViewState="false" />
        User name (e-mail): <asp:TextBox ID="txtUserName" runat="server" AutoPostBack="true" OnTextChanged="txtUserName_TextChanged" />
        State: <asp:DropDownList ID="DdlInstitu" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlInstitu_SelectedIndexChanged" />
        Agency: <asp:DropDownList ID="DdlMin" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlMin_SelectedIndexChanged" />
        First name: <asp:TextBox ID="TxtFName" runat="server" />
        Last name: <asp:TextBox ID="TxtLastName" runat="server" />
        Other names: <asp:TextBox ID="TxtOdaName" runat="server" />
        User level: <asp:DropDownList ID="DdlUserLevel" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlUserLevel_OnSelectedIndexChanged" />
        Modules: <asp:ListBox ID="UserModules" runat="server" SelectionMode="Multiple" />
        <asp:Button ID="BtnDisplayItem" runat="server" Text="Show selected modules" OnClick="BtnDisplayItem_OnClick" />
        <asp:PlaceHolder ID="PhRoleSelected" runat="server">
            <asp:Label ID="lblSelectedTech" runat="server" />
        </asp:PlaceHolder>
        <input type="button" id="BtnProfile" runat="server" value="Create profile" onclick="document.getElementById('BtnSubPayment').click()" />
        <asp:Button ID="BtnSubPayment" runat="server" Text="Save" OnClick="BtnSubPayment_Click" />
        <asp:PlaceHolder ID="PhCreatedUser" runat="server">
            <asp:Repeater ID="RptRevenueLocation" runat="server" />
        </asp:PlaceHolder>
    </div>
    </form>
    <script>
        function ShowPopupGud() { alert(document.getElementById('LblGudMsg').innerText); }
        function ShowPopupBad() { alert(document.getElementById('lblBadMessage').innerText); }
    </script>
</body>
</html>
