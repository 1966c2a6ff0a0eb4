<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MapRevenueWithAgency.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.MapRevenueWithAgency" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Map revenues to an agency's revenue</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Text="2" Visible="false" />
        <asp:PlaceHolder ID="PlaceHarmForMins" runat="server">
            <asp:DropDownList ID="Ddlmda" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Ddlmda_OnSelectedIndexChanged" />
        </asp:PlaceHolder>
        <asp:DropDownList ID="DdlRevName" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlRevName_SelectedIndexChanged" />
        <asp:Repeater ID="VwRevenueListRepeater" runat="server">
            <ItemTemplate>
                <div class="revenue">
                    <asp:CheckBox ID="chkRow" runat="server" />
                    <asp:Label ID="lblRevenueId" runat="server" Text='<%# Eval("RevenueID") %>' Visible="false" />
                    <asp:Label ID="lblMinID" runat="server" Text='<%# Eval("MinID") %>' Visible="false" />
                    <span><%# Eval("MinName") %></span>
                    <span><%# Eval("RevenueCode") %></span>
                    <span><%# Eval("RevenueName") %></span>
                </div>
            </ItemTemplate>
        </asp:Repeater>
        <asp:Button ID="BtnAddNew" runat="server" Text="Map selected revenues" OnClick="BtnAddNew_OnClick" />
    </form>
</body>
</html>
