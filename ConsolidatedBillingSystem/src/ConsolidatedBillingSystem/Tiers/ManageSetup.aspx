<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ManageSetup.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.ManageSetup" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Approve users</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblBadMessage" runat="server" />
        <asp:Label ID="LblGudMsg" runat="server" />
        <asp:Label ID="LblUserName" runat="server" />
        <%-- The module of the approvals: 1, User Administration (Database/Data/Panels.sql). --%>
        <asp:Label ID="LlbModuleID" runat="server" Text="1" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:Label ID="LblMsg" runat="server" />
        <table>
            <asp:Repeater ID="rptApproveUsers" runat="server">
                <ItemTemplate>
                    <tr>
                        <td><asp:CheckBox ID="cbSelect" runat="server" /><asp:HiddenField ID="HiddenUserID" runat="server" Value='<%# Eval("UserId") %>' /></td>
                        <td><%# Eval("UserName") %></td>
                        <td><%# Eval("FirstName") %> <%# Eval("OtherNames") %></td>
                        <td>Created by <%# Eval("CreatedBy") %></td>
                        <td>Approvals <%# Eval("ApprovalCount") %> of <%# Eval("MaxApprovedCount") %></td>
                        <td>Reason: <asp:TextBox ID="TxtReason" runat="server" /></td>
                    </tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
        <asp:Button ID="Btnapprd" runat="server" Text="Approve" OnClick="Btnapprd_OnClick" />
        <asp:Button ID="Btndisapprd" runat="server" Text="Disapprove" OnClick="Btndisapprd_OnClick" />
    </form>
    <script>
        function Validate() { return confirm('Disapprove the selected users?'); }
        function ShowPopupGud() { alert(document.getElementById('LblGudMsg').innerText); }
        function ShowPopupBad() { alert(document.getElementById('lblBadMessage').innerText); }
    </script>
</body>
</html>
