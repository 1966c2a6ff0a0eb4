<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LocalRate.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.LocalRate" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Revenue locations</title></head>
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
        <asp:Repeater ID="RptRevLocationList" runat="server">
            <ItemTemplate>
                <div class="location">
                    <span><%# Eval("LocationName") %></span>
                    <span><%# Eval("RevenueName") %></span>
                    <span><%# Eval("Createdby") %></span>
                    <span><%# Eval("DateCreated", "{0:dd/MM/yyyy}") %></span>
                </div>
            </ItemTemplate>
        </asp:Repeater>
        <asp:Repeater ID="RptMdaRevLocationList" runat="server">
            <ItemTemplate>
                <div class="location">
                    <span><%# Eval("MinName") %></span>
                    <span><%# Eval("LocationName") %></span>
                    <span><%# Eval("RevenueName") %></span>
                    <span><%# Eval("Createdby") %></span>
                    <span><%# Eval("DateCreated", "{0:dd/MM/yyyy}") %></span>
                </div>
            </ItemTemplate>
        </asp:Repeater>
    </form>
</body>
</html>
