<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LocalGovtReport.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.LocalGovtReport" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Demand notices by local government</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="lbl_MerchantCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:PlaceHolder ID="PlaceHodaMDANo" runat="server">
            <asp:DropDownList ID="Ddltaxyear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Ddltaxyear_OnSelectedIndexChanged" />
        </asp:PlaceHolder>
        <asp:PlaceHolder ID="PlaceHarmForMins" runat="server">
            <asp:DropDownList ID="DdlLga" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlLga_OnSelectedIndexChanged" />
        </asp:PlaceHolder>
        Notices: <asp:Label ID="LblAssItem" runat="server" />
        Assessed: <asp:Label ID="LblAssAmt" runat="server" />
        Paid: <asp:Label ID="LblPayAmt" runat="server" /> <asp:Label ID="LblPayItem" runat="server" />
        <asp:Repeater ID="rptSumHarmonizedByLga" runat="server" OnItemCommand="rptSumHarmonizedByLga_OnItemCommand">
            <HeaderTemplate><table><tr><th>Notice</th><th>UTIN</th><th>Payer</th><th>Local government</th><th>Amount</th><th>Paid</th><th>Outstanding</th><th></th></tr></HeaderTemplate>
            <ItemTemplate>
                <tr>
                    <td><%# Eval("HAssRefNo") %></td>
                    <td><%# Eval("AgentUtin") %></td>
                    <td><%# Eval("AgentName") %></td>
                    <td><%# Eval("LgaName") %></td>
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
