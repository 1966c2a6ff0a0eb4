<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TotalTodayPaymentList.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.PaymentAssessmentReport.TotalTodayPaymentList" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Today's payments</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="lbl_MerchantCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:PlaceHolder ID="PlaceHodaMDANo" runat="server">
            Tax year: <asp:DropDownList ID="Ddltaxyear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Ddltaxyear_OnSelectedIndexChanged" />
        </asp:PlaceHolder>
        Payments: <asp:Label ID="LblAmtCount" runat="server" />
        Amount: <asp:Label ID="LblPayAmt" runat="server" />
        <asp:Repeater ID="VwSumHarmonizedRepeater" runat="server">
            <ItemTemplate>
                <div><%# Eval("PaymentDate", "{0:yyyy-MM-dd HH:mm}") %> <%# Eval("PayerUtin") %> <%# Eval("Payername") %> <%# Eval("AgencyName") %> <%# Eval("RevenueName") %> <%# Eval("AssessmentRefNo") %> <%# Eval("Amountpaid", "{0:N}") %></div>
            </ItemTemplate>
        </asp:Repeater>
    </form>
</body>
</html>
