<%@ Page Language="C#" AutoEventWireup="true" EnableEventValidation="false" CodeBehind="PrintOnlineTccDetails.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.PrintOnlineTccDetails" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Tax clearance certificate</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Panel ID="Panel1" runat="server">
            <asp:Label ID="Label6" runat="server" Text="Tax clearance certificate" />
            <asp:Label ID="Label2" runat="server" />
            <asp:Button ID="BtnPdf" runat="server" Text="PDF" OnClick="BtnPdf_Click" />
        </asp:Panel>
        <asp:Panel ID="Panel2" runat="server">
            <asp:Label ID="LblgeturlInstcode" runat="server" Visible="false" />
            <asp:Label ID="LblMsg" runat="server" />
        </asp:Panel>
        <asp:Panel ID="PhTccDetailsTables" runat="server">
            <asp:Label ID="Lbl" runat="server" Text="Assessment year" /> <asp:Label ID="lblAssYear" runat="server" />
            <asp:Repeater ID="RptIncomeInfo" runat="server">
                <ItemTemplate><div><%# Eval("TaxYear") %>: <%# Eval("TaxPaid", "{0:N2}") %></div></ItemTemplate>
            </asp:Repeater>
            <asp:GridView ID="GvwTaxPayer" runat="server" AutoGenerateColumns="false">
                <Columns>
                    <asp:BoundField HeaderText="Tax year" DataField="TaxYear" />
                    <asp:BoundField HeaderText="Tax paid" DataField="TaxPaid" DataFormatString="{0:N2}" />
                </Columns>
            </asp:GridView>
            <asp:GridView ID="GvwBusinessProfit" runat="server" AutoGenerateColumns="false" ShowFooter="true" ShowHeaderWhenEmpty="true">
                <Columns>
                    <asp:BoundField HeaderText="Assessment year" DataField="AssessmentYear" />
                    <asp:BoundField HeaderText="Net profit" DataField="NetProfit" DataFormatString="{0:N2}" />
                </Columns>
            </asp:GridView>
            <asp:GridView ID="GvwIncomeInfo" runat="server" AutoGenerateColumns="false" ShowFooter="true">
                <Columns>
                    <asp:BoundField HeaderText="Tax year" DataField="TaxYear" />
                    <asp:BoundField HeaderText="Tax paid" DataField="TaxPaid" DataFormatString="{0:N2}" />
                </Columns>
            </asp:GridView>
            <asp:GridView ID="GvwPaymentInfo" runat="server" AutoGenerateColumns="false" ShowFooter="true" ShowHeaderWhenEmpty="true">
                <Columns>
                    <asp:TemplateField HeaderText="S/N"><ItemTemplate><%# Container.DataItemIndex + 1 %></ItemTemplate></asp:TemplateField>
                    <asp:TemplateField HeaderText="Description"><ItemTemplate>Payment</ItemTemplate></asp:TemplateField>
                    <asp:BoundField HeaderText="Amount paid" DataField="AmountPaid" DataFormatString="{0:N2}" />
                </Columns>
            </asp:GridView>
            <asp:Label ID="Label1" runat="server" />
            <asp:Label ID="Label4" runat="server" />
            <asp:Label ID="Label5" runat="server" />
            <asp:LinkButton ID="printpagebutton1" runat="server" Text="Print" OnClientClick="window.print(); return false;" />
            <asp:Button ID="BtnSetPrintedValue" runat="server" Text="Printed" OnClick="BtnSetPrintedValue_OnClick" />
            <input type="button" id="create_pdf" runat="server" value="Create PDF" />
            <asp:Label ID="Label3" runat="server" />
        </asp:Panel>
    </form>
</body>
</html>
