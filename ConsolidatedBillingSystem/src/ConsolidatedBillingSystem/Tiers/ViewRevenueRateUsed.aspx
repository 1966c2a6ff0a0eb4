<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ViewRevenueRateUsed.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.ViewRevenueRateUsed" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Revenue heads in use</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblMsg" runat="server" Visible="false" />
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Text="2" Visible="false" />
        <asp:PlaceHolder ID="DetermineMinistry" runat="server">
            <asp:DropDownList ID="DdlHarministry" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlHarministry_OnTextChanged" />
            <asp:Panel ID="Panel2" runat="server">
                <asp:CheckBox ID="ChbAllMinis" runat="server" Text="All ministries" AutoPostBack="true" OnCheckedChanged="ChbAllMinis_OnCheckedChanged" />
            </asp:Panel>
        </asp:PlaceHolder>
        <asp:Repeater ID="RptRevenueInUsed" runat="server">
            <ItemTemplate>
                <div class="revenue">
                    <span><%# Eval("MinName") %></span>
                    <span><%# Eval("RevenueCode") %></span>
                    <span><%# Eval("RevenueName") %></span>
                    <span><%# Eval("PayerCount") %> payers</span>
                    <span><%# Eval("SetupCount") %> setups</span>
                </div>
            </ItemTemplate>
        </asp:Repeater>
    </form>
</body>
</html>
