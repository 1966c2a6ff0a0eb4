<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SumOfHarmDetails.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.SumOfHarmDetails" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Demand notice items of a payer</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="lbl_MinistryCode" runat="server" Visible="false" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:PlaceHolder ID="PlaceHodaMDANo" runat="server">
            <asp:Label ID="lblAsstAmtName" runat="server" />
            <asp:Label ID="Label1" runat="server" Text="Payer:" />
            <asp:Label ID="Lblshowpayaname" runat="server" />
        </asp:PlaceHolder>
        <asp:PlaceHolder ID="PlaceHodaHarmsum" runat="server">
            Items: <asp:Label ID="LblAssItem" runat="server" />
            Assessed: <asp:Label ID="LblAssAmt" runat="server" />
            Paid: <asp:Label ID="LblPayAmt" runat="server" /> (<asp:Label ID="LblPayItem" runat="server" /> items)
        </asp:PlaceHolder>
        <asp:Repeater ID="VwSumHarmDetailsRepeat" runat="server">
            <HeaderTemplate><table><tr><th>Notice</th><th>Assessment</th><th>Item</th><th>Revenue</th><th>Amount</th><th>Paid</th><th>Outstanding</th></tr></HeaderTemplate>
            <ItemTemplate>
                <tr>
                    <td><%# Eval("HAssRefNo") %></td>
                    <td><%# Eval("AssReposRefNo") %></td>
                    <td><%# Eval("ItemRefNo") %></td>
                    <td><%# Eval("RevenueName") %></td>
                    <td><%# Eval("TotalLiabilities", "{0:N2}") %></td>
                    <td><%# Eval("AmountPaid", "{0:N2}") %></td>
                    <td><%# Eval("OutStandingLiabilities", "{0:N2}") %></td>
                </tr>
            </ItemTemplate>
            <FooterTemplate></table></FooterTemplate>
        </asp:Repeater>
    </form>
</body>
</html>
