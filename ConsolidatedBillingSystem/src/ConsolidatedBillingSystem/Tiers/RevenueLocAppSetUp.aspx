<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RevenueLocAppSetUp.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.RevenueLocAppSetUp" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Approve revenue locations</title>
    <script>
        function Validate() { return true; }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Text="2" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Repeater ID="rptRevLocAppSetUp" runat="server">
            <HeaderTemplate><table><tr><th></th><th>Revenue</th><th>Location</th><th>Created by</th><th>Approvals</th><th>Reason</th></tr></HeaderTemplate>
            <ItemTemplate>
                <tr>
                    <td><asp:CheckBox ID="chkRow" runat="server" /><asp:HiddenField ID="HiddenLocationID" runat="server" Value='<%# Eval("LocationId") %>' /></td>
                    <td><%# Eval("RevenueName") %></td>
                    <td><%# Eval("LocationName") %></td>
                    <td><%# Eval("Createdby") %></td>
                    <td><%# Eval("ApprovalCount") %> of <%# Eval("MaxApprovedCount") %></td>
                    <td><asp:TextBox ID="TxtReason" runat="server" /></td>
                </tr>
            </ItemTemplate>
            <FooterTemplate></table></FooterTemplate>
        </asp:Repeater>
        <asp:Button ID="Btnapprd" runat="server" Text="Approve" OnClick="Btnapprd_OnClick" />
        <asp:Button ID="Btndisapprd" runat="server" Text="Disapprove" OnClick="Btndisapprd_OnClick" />
    </form>
</body>
</html>
