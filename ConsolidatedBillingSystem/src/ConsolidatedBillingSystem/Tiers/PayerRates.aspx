<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PayerRates.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.PayerRates" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Payer rates</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblMsg" runat="server" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:PlaceHolder ID="DetermineMinistry" runat="server">
            <asp:DropDownList ID="DdlHarministry" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlHarministry_OnTextChanged" />
        </asp:PlaceHolder>
        <asp:Panel ID="PanelPayer" runat="server">
            <asp:DropDownList ID="DdlPayerName" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlPayerName_OnSelectedIndexChanged" />
        </asp:Panel>
        <asp:Panel ID="Panel2" runat="server">
            <asp:CheckBox ID="ChbAllMinis" runat="server" Text="All ministries" AutoPostBack="true" OnCheckedChanged="ChbAllMinis_OnCheckedChanged" />
        </asp:Panel>
        <asp:Repeater ID="RptPayerRateList" runat="server">
            <ItemTemplate>
                <div class="payerrate">
                    <span><%# Eval("AgentUTIN") %></span>
                    <span><%# Eval("AgentName") %></span>
                    <span><%# Eval("RevenueName") %></span>
                    <span><%# Eval("Alias") %></span>
                    <span><%# Eval("CategoryName") %></span>
                    <span><%# Eval("CategoryType") %></span>
                    <span><%# Eval("Location") %></span>
                    <span><%# Eval("Quantity") %> x <%# Eval("Amount", "{0:N2}") %> = <%# Eval("Total", "{0:N2}") %></span>
                    <span><%# Eval("TaxYear") %></span>
                    <span><%# Eval("Status") %></span>
                </div>
            </ItemTemplate>
            <FooterTemplate>
                <asp:PlaceHolder ID="trEmpty" runat="server" Visible="false">No rate found.</asp:PlaceHolder>
            </FooterTemplate>
        </asp:Repeater>
    </form>
</body>
</html>
