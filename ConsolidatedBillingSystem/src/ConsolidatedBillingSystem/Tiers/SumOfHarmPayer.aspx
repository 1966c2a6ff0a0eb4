<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SumOfHarmPayer.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.SumOfHarmPayer" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Demand notices of an agency's payers</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="lbl_MerchantCode" runat="server" Visible="false" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:PlaceHolder ID="PlaceHodaMDANo" runat="server">
            <asp:Label ID="lblAsstAmtName" runat="server" />
            <asp:Label ID="Label1" runat="server" Text="Tax year:" />
            <asp:Label ID="LblshowAsstyear" runat="server" />
        </asp:PlaceHolder>
        Payers: <asp:Label ID="LblAssItem" runat="server" />
        Assessed: <asp:Label ID="LblAssAmt" runat="server" />
        Paid: <asp:Label ID="LblPayAmt" runat="server" /> (<asp:Label ID="LblPayItem" runat="server" /> assessments)
        Outstanding: <asp:Label ID="Lblbalances" runat="server" /> (<asp:Label ID="Lblbalancount" runat="server" /> unpaid)
        <asp:Repeater ID="VwSumHarmDetailsRepeat" runat="server" OnItemCommand="VwSumHarmDetailsRepeat_OnItemCommand">
            <HeaderTemplate><table><tr><th>UTIN</th><th>Payer</th><th>Amount</th><th>Paid</th><th>Outstanding</th><th></th></tr></HeaderTemplate>
            <ItemTemplate>
                <tr>
                    <td><%# Eval("AgentUtin") %></td>
                    <td><%# Eval("AgentName") %></td>
                    <td><%# Eval("TotalLiabilities", "{0:N2}") %></td>
                    <td><%# Eval("AmountPaid", "{0:N2}") %></td>
                    <td><%# Eval("OutStandingLiabilities", "{0:N2}") %></td>
                    <td><asp:LinkButton ID="LnkViewDetails" runat="server" CommandName="ViewDetails" CommandArgument='<%# Eval("AgentUtin") %>' Text="Details" /></td>
                </tr>
            </ItemTemplate>
            <FooterTemplate></table></FooterTemplate>
        </asp:Repeater>
    </form>
</body>
</html>
