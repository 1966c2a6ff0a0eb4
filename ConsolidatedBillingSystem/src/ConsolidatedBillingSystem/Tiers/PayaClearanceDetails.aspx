<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PayaClearanceDetails.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.PayaClearanceDetails" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Payer's clearance</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblUserName" runat="server" />
        <asp:Label ID="LlbModuleID" runat="server" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="lbl_MerchantCode" runat="server" Visible="false" />
        <asp:Label ID="lblHarmID" runat="server" Visible="false" />
        <asp:Label ID="lblMincode" runat="server" Visible="false" />
        <asp:Label ID="lblAgentUtin" runat="server" Visible="false" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:PlaceHolder ID="PlaceHodaMDANo" runat="server" />
        <asp:Label ID="LblshowAgent" runat="server" /> <asp:Label ID="Label1" runat="server" Text="Tax year" /> <asp:Label ID="Lblshowyear" runat="server" />
        Outstanding: <asp:Label ID="LblAssAmt" runat="server" Text="0.00" /> on <asp:Label ID="LblAssItem" runat="server" Text="0" /> item(s)
        Paid: <asp:Label ID="LblPayAmt" runat="server" Text="0.00" /> on <asp:Label ID="LblPayItem" runat="server" Text="0" /> item(s)
        <asp:Repeater ID="VwPayaClearDetailsRepeat" runat="server" OnItemCommand="VwSumHarmDetailsRepeat_OnItemCommand">
            <HeaderTemplate><table><tr><th>Item</th><th>Agency</th><th>Revenue</th><th>Assessed</th><th>Paid</th><th>Outstanding</th></tr></HeaderTemplate>
            <ItemTemplate>
                <tr><td><%# Eval("ItemRefNo") %></td><td><%# Eval("MinName") %></td><td><%# Eval("RevenueName") %></td>
                    <td><%# Eval("TotalLiabilities", "{0:N2}") %></td><td><%# Eval("AmountPaid", "{0:N2}") %></td><td><%# Eval("OutStandingLiabilities", "{0:N2}") %></td></tr>
            </ItemTemplate>
            <FooterTemplate></table></FooterTemplate>
        </asp:Repeater>
    </form>
</body>
</html>
