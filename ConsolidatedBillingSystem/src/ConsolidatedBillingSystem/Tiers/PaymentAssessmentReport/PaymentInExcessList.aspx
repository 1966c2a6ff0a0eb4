<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PaymentInExcessList.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.PaymentAssessmentReport.PaymentInExcessList" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Payments in excess</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        Tax year: <asp:DropDownList ID="Ddltaxyear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Ddltaxyear_OnSelectedIndexChanged" />
        Paid: <asp:Label ID="LblPayAmt" runat="server" />
        In excess: <asp:Label ID="LblTotalUnpaid" runat="server" />
        <asp:Repeater ID="VwSumHarmonizedRepeater" runat="server">
            <ItemTemplate>
                <div><%# Eval("AssessmentRefNo") %> <%# Eval("PayerUtin") %> <%# Eval("Payername") %> <%# Eval("AgencyName") %> <%# Eval("PaymentDate", "{0:yyyy-MM-dd}") %> <%# Eval("Amountpaid", "{0:N}") %> <%# Eval("Balance", "{0:N}") %></div>
            </ItemTemplate>
        </asp:Repeater>
    </form>
</body>
</html>
