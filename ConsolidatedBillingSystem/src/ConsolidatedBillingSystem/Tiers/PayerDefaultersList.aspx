<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PayerDefaultersList.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.PayerDefaultersList" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Defaulters</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblUserName" runat="server" />
        <asp:Label ID="LlbModuleID" runat="server" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="lbl_MerchantCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:Label ID="LblMsg" runat="server" Visible="false" Text="Please select a valid tax year" />
        <asp:PlaceHolder ID="PlaceHodaMDANo" runat="server" />
        <asp:DropDownList ID="Ddltaxyear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Ddltaxyear_OnSelectedIndexChanged" />
        Assessed: <asp:Label ID="LblAssAmt" runat="server" />
        Paid: <asp:Label ID="LblPayAmt" runat="server" />
        <asp:Repeater ID="VwSumHarmonizedRepeater" runat="server" OnItemCommand="VwSumHarmonizedRepeater_OnItemCommand">
            <HeaderTemplate><table><tr><th>Payer</th><th>Notice</th><th>Assessed</th><th>Share %</th><th>Paid</th><th>Balance</th><th>Status</th><th></th></tr></HeaderTemplate>
            <ItemTemplate>
                <tr><td><%# Eval("AgentName") %></td><td><%# Eval("HAssRefNo") %></td>
                    <td><asp:Label ID="lbltotalAssAmt" runat="server" Text='<%# Eval("Total_Liabilities", "{0:N2}") %>' /></td>
                    <td><asp:Label ID="LblTAssPercent" runat="server" /></td><td><%# Eval("AmountPaid", "{0:N2}") %></td>
                    <td><asp:Label ID="Lblbalanceamt" runat="server" Text='<%# Eval("OutStandingLiabilities", "{0:N2}") %>' /></td>
                    <td><asp:Label ID="lblGudStatus" runat="server" Text="Paid" /><asp:Label ID="lblFailStatus" runat="server" Text="Owing" /></td>
                    <td><asp:LinkButton ID="LnkViewDetails" runat="server" Text="Details" CommandName="ViewDetails" CommandArgument='<%# Eval("AgentUtin") %>' /></td></tr>
            </ItemTemplate>
            <FooterTemplate></table><asp:PlaceHolder ID="trEmpty" runat="server" Visible="false">No defaulter found.</asp:PlaceHolder></FooterTemplate>
        </asp:Repeater>
        <asp:HiddenField ID="hfSelectedPayer" runat="server" />
        <div id="ajaxstyle" runat="server"></div>
    </form>
</body>
</html>
