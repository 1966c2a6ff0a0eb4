<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DetailsOfRate.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.DetailsOfRate" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Rates of an agency</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblMinId" runat="server" Visible="false" />
        <asp:Label ID="lblMinName" runat="server" />
        <asp:Repeater ID="VwSumHarmDetailsRepeat" runat="server">
            <ItemTemplate>
                <div class="rate">
                    <span><%# Eval("RevenueName") %></span>
                    <span><%# Eval("Alias") %></span>
                    <span><%# Eval("CategoryName") %></span>
                    <span><%# Eval("CategoryType") %></span>
                    <span><%# Eval("FrequencyName") %></span>
                    <span><%# Eval("LocationName") %>: <%# Eval("Amount", "{0:N2}") %></span>
                    <span><%# Eval("Status") %></span>
                </div>
            </ItemTemplate>
        </asp:Repeater>
    </form>
</body>
</html>
