<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ViewUsersUpdated.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.ViewUsersUpdated" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Approve updated users</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblMessage" runat="server" />
        <asp:Label ID="LblGudMsg" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <div id="userForm" runat="server">
            <input type="text" id="txtUserName" runat="server" />
            <input type="text" id="TxtFName" runat="server" />
            <input type="text" id="txtEmail" runat="server" />
            <input type="text" id="TxtOdaName" runat="server" />
            <input type="password" id="Txtpwd" runat="server" />
            <input type="password" id="txtConfirmPasswords" runat="server" />
        </div>
        <asp:Label ID="LblUserName" runat="server" />
        <asp:Label ID="LlbModuleID" runat="server" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:Button ID="Btnapprd" runat="server" Text="Approve" OnClick="Btnapprd_OnClick" />
        <asp:Button ID="Btndisapprd" runat="server" Text="Disapprove" Visible="false" />
        <asp:Label ID="LblMsg" runat="server" />
        <table>
            <asp:Repeater ID="rptViewUsers" runat="server">
                <ItemTemplate>
                    <tr>
                        <td><asp:CheckBox ID="cbSelect" runat="server" /><asp:HiddenField ID="HiddenUserID" runat="server" Value='<%# Eval("UserId") %>' /></td>
                        <td><%# Eval("UserName") %></td>
                        <td><%# Eval("FirstName") %> <%# Eval("LastName") %></td>
                        <td><%# Eval("UserLevel") %></td>
                        <td>Enabled: <%# Eval("IsEnabled") %></td>
                    </tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
    </form>
    <script>
        function ShowPopupGood() { alert(document.getElementById('Label2').innerText); }
    </script>
</body>
</html>
