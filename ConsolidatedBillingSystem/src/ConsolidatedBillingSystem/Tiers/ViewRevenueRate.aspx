<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ViewRevenueRate.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.ViewRevenueRate" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Revenue heads</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblMsg" runat="server" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:PlaceHolder ID="DetermineMinistry" runat="server">
            <asp:DropDownList ID="DdlHarministry" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlHarministry_OnTextChanged" />
            <asp:Panel ID="Panel2" runat="server">
                <asp:CheckBox ID="ChbAllMinis" runat="server" Text="All ministries" AutoPostBack="true" OnCheckedChanged="ChbAllMinis_OnCheckedChanged" />
            </asp:Panel>
        </asp:PlaceHolder>
        <asp:Button ID="BtnReload" runat="server" Text="Reload" OnClick="BtnReload_OnClick" />
        <asp:Repeater ID="RptRevenueList" runat="server">
            <ItemTemplate>
                <div class="revenue">
                    <span><%# Eval("RevenueCode") %></span>
                    <span><%# Eval("RevenueName") %></span>
                    <span><%# Eval("DateEntered", "{0:dd/MM/yyyy}") %></span>
                </div>
            </ItemTemplate>
        </asp:Repeater>
        <asp:Repeater ID="RptMDARevenueList" runat="server">
            <ItemTemplate>
                <div class="revenue">
                    <span><%# Eval("MinName") %></span>
                    <span><%# Eval("RevenueCode") %></span>
                    <span><%# Eval("RevenueName") %></span>
                    <span><%# Eval("DateEntered", "{0:dd/MM/yyyy}") %></span>
                </div>
            </ItemTemplate>
        </asp:Repeater>
    </form>
</body>
</html>
