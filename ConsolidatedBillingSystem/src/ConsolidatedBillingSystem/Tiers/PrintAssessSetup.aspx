<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PrintAssessSetup.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.PrintAssessSetup" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Assessment</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblgeturlInstcode" runat="server" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:Label ID="lbl_AssReposID" runat="server" Visible="false" />
        <asp:Label ID="LblMinName" runat="server" />
        <asp:Label ID="LblAgentName" runat="server" />
        <asp:Label ID="Lblast" runat="server" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Repeater ID="RptViewAssReposCom" runat="server">
            <ItemTemplate>
                <div><%# Eval("AssReposRefNo") %> <%# Eval("TaxYear") %> <%# Eval("RevenueRefNo") %> <%# Eval("RevenueName") %> <%# Eval("CategoryName") %> <%# Eval("LocationName") %> <%# Eval("Amount", "{0:N2}") %> <%# Eval("UnpaidLiabilities", "{0:N2}") %> <%# Eval("AmountPaid", "{0:N2}") %> <%# Eval("OutStandingLiabilities", "{0:N2}") %></div>
            </ItemTemplate>
            <FooterTemplate><asp:Label ID="lblunpaid" runat="server" /></FooterTemplate>
        </asp:Repeater>
    </form>
</body>
</html>
