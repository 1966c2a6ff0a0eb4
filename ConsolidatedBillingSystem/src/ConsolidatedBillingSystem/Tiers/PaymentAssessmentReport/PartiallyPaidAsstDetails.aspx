<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PartiallyPaidAsstDetails.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.PaymentAssessmentReport.PartiallyPaidAsstDetails" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Partially paid assessments of an agency</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="lbl_MerchantCode" runat="server" Visible="false" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:PlaceHolder ID="PlaceHodaMDANo" runat="server" />
        <asp:Label ID="lblAsstAmtName" runat="server" />, <asp:Label ID="Label1" runat="server" Text="tax year" /> <asp:Label ID="LblshowAsstyear" runat="server" />
        Assessed: <asp:Label ID="LblAssAmt" runat="server" /> (<asp:Label ID="LblAssItem" runat="server" /> assessments)
        Paid: <asp:Label ID="LblPayAmt" runat="server" /> (<asp:Label ID="LblPayItem" runat="server" /> paid)
        Outstanding: <asp:Label ID="Lblbalances" runat="server" /> (<asp:Label ID="Lblbalancount" runat="server" /> unpaid)
        <asp:Repeater ID="VwSumHarmDetailsRepeat" runat="server">
            <ItemTemplate>
                <div><%# Eval("AssReposRefNo") %> <%# Eval("AgentUtin") %> <%# Eval("AgentName") %> <%# Eval("TotalLiabilities", "{0:N}") %> <%# Eval("AmountPaid", "{0:N}") %> <%# Eval("OutStandingLiabilities", "{0:N}") %></div>
            </ItemTemplate>
            <FooterTemplate>
                <div>Total: <asp:Label ID="LblTotalAss" runat="server" /> <asp:Label ID="LblAmtPaid" runat="server" /> <asp:Label ID="LblTotalUnpaidAmt" runat="server" /></div>
            </FooterTemplate>
        </asp:Repeater>
    </form>
</body>
</html>
