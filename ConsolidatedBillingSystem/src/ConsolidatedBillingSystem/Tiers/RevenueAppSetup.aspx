<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RevenueAppSetup.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.RevenueAppSetup" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Approve revenue rate setups</title>
    <script>
        function ShowPopupGud() { alert(document.getElementById('LblGudMsg').innerText); }
        function ShowPopupBad() { alert(document.getElementById('lblBadMessage').innerText); }
        function Validate() { return true; }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblBadMessage" runat="server" />
        <asp:Label ID="LblGudMsg" runat="server" />
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Text="2" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Repeater ID="rptVwRevDespSetUpApp" runat="server" OnItemDataBound="rptVwRevDespSetUpApp_OnItemDataBound">
            <HeaderTemplate><table><tr><th></th><th>Revenue</th><th>Category</th><th>Sub category</th><th>Frequency</th><th>Amounts</th><th>Reason</th></tr></HeaderTemplate>
            <ItemTemplate>
                <tr>
                    <td>
                        <asp:CheckBox ID="cbSelect" runat="server" />
                        <asp:HiddenField ID="HiddenRevdespID" runat="server" Value='<%# Eval("RevdespId") %>' />
                        <asp:HiddenField ID="HiddenRevLocIdToEdit" runat="server" Value='<%# Eval("RevLocids") %>' />
                        <asp:HiddenField ID="HiddenRevenueID" runat="server" Value='<%# Eval("RevenueId") %>' />
                    </td>
                    <td><%# Eval("RevenueName") %></td>
                    <td><%# Eval("CategoryName") %></td>
                    <td><%# Eval("CategoryType") %></td>
                    <td><%# Eval("FrequencyInterpretation") %></td>
                    <td>
                        <asp:Repeater ID="rptVwRevDespSetUpAppDetails" runat="server">
                            <HeaderTemplate><table><tr><th>Location</th><th>Amount</th></tr></HeaderTemplate>
                            <ItemTemplate><tr><td><%# Eval("LocationName") %></td><td><%# Eval("Amount") %></td></tr></ItemTemplate>
                            <FooterTemplate></table></FooterTemplate>
                        </asp:Repeater>
                    </td>
                    <td><asp:TextBox ID="TxtReason" runat="server" /></td>
                </tr>
            </ItemTemplate>
            <FooterTemplate></table></FooterTemplate>
        </asp:Repeater>
        <asp:Repeater ID="rptVwRevDespSetUpAppDetailsForUpdate" runat="server">
            <ItemTemplate>
                <asp:HiddenField ID="HiddenRevLocID" runat="server" Value='<%# Eval("RevLocID") %>' />
                <asp:HiddenField ID="HiddenNewAmount" runat="server" Value='<%# Eval("Amount") %>' />
            </ItemTemplate>
        </asp:Repeater>
        <asp:Button ID="Btnapprd" runat="server" Text="Approve" OnClick="Btnapprd_OnClick" />
        <asp:Button ID="Btndisapprd" runat="server" Text="Disapprove" OnClick="Btndisapprd_OnClick" />
    </form>
</body>
</html>
