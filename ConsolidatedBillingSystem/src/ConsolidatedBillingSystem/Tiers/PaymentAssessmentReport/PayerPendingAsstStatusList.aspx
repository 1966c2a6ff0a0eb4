<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PayerPendingAsstStatusList.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.PaymentAssessmentReport.PayerPendingAsstStatusList" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Payers with assessments pending payment</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lbl_MerchantCode" runat="server" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="lblMincode" runat="server" Visible="false" />
        <asp:Label ID="LblMsg" runat="server" Text="No tax year with demand notices." Visible="false" />
        Tax year: <asp:DropDownList ID="DdlTaxYear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlTaxYear_OnSelectedIndexChanged" />
        <asp:Label ID="lblAsstAmtName" runat="server" />, <asp:Label ID="LblshowAsstyear" runat="server" />
        Payers and agencies: <asp:Label ID="LblAssItem" runat="server" />
        Assessed: <asp:Label ID="LblAssAmt" runat="server" />
        Paid: <asp:Label ID="LblPayAmt" runat="server" />
        Outstanding: <asp:Label ID="Lblbalances" runat="server" />
        <asp:Repeater ID="VwSumHarmDetailsRepeat" runat="server">
            <ItemTemplate>
                <div><%# Eval("AgentUtin") %> <%# Eval("AgentName") %> <%# Eval("MinName") %> <%# Eval("TotalLiabilities", "{0:N}") %> <%# Eval("AmountPaid", "{0:N}") %> <%# Eval("OutStandingLiabilities", "{0:N}") %></div>
            </ItemTemplate>
        </asp:Repeater>
    </form>
</body>
</html>
