<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TccDetails.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.TccDetails" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Tax clearance certificate</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Panel ID="Panel1" runat="server">
            <asp:Label ID="LblgeturlInstcode" runat="server" Visible="false" />
            <asp:Label ID="lblsourceId" runat="server" Visible="false" />
            <asp:Label ID="lblTccAgency" runat="server" />
            <asp:Label ID="lblTccAddress" runat="server" />
            <asp:Button ID="BtnPdf" runat="server" Text="PDF" />
        </asp:Panel>
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Panel ID="PanelRestOfInfomation" runat="server">
            <asp:Repeater ID="RptTaxPayer" runat="server">
                <ItemTemplate><div>Latest tax year: <%# Eval("TaxYear") %></div></ItemTemplate>
            </asp:Repeater>
            <asp:Label ID="Label3" runat="server" Text="Income information" />
            <asp:Repeater ID="RptIncomeInfo" runat="server">
                <HeaderTemplate><table><tr><th>Tax year</th><th>Tax paid</th></tr></HeaderTemplate>
                <ItemTemplate><tr><td><%# Eval("TaxYear") %></td><td><%# Eval("TaxPaid", "{0:N2}") %></td></tr></ItemTemplate>
                <FooterTemplate></table><asp:Label ID="lblTotalAssed" runat="server" /></FooterTemplate>
            </asp:Repeater>
            <asp:Label ID="Label4" runat="server" Text="Payment information" />
            <asp:Repeater ID="RptPaymentInfo" runat="server">
                <HeaderTemplate><table><tr><th>Amount paid</th></tr></HeaderTemplate>
                <ItemTemplate><tr><td><%# Eval("AmountPaid", "{0:N2}") %></td></tr></ItemTemplate>
                <FooterTemplate></table><asp:Label ID="lblunpaid" runat="server" /></FooterTemplate>
            </asp:Repeater>
            <asp:Label ID="Label5" runat="server" />
            <asp:LinkButton ID="printpagebutton1" runat="server" Text="Print" OnClientClick="window.print(); return false;" />
            <asp:Button ID="BtnSetPrintedValue" runat="server" Text="Printed" />
            <input type="button" id="create_pdf" runat="server" value="Create PDF" />
        </asp:Panel>
    </form>
</body>
</html>
