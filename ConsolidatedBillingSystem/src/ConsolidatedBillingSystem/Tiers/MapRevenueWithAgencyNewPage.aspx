<%@ Page Language="C#" AutoEventWireup="true" EnableEventValidation="false" CodeBehind="MapRevenueWithAgencyNewPage.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.MapRevenueWithAgencyNewPage" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Revenues mapped to agencies</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Text="2" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:DropDownList ID="Ddlmda" runat="server" onchange="bindParentMapRevenue(this.value)" />
        <asp:DropDownList ID="DdlRevName" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlRevName_OnSelectedIndexChanged" />
        <asp:Button ID="BtnAddNew" runat="server" Text="Map revenues" OnClick="BtnAddNew_Click" />
        <asp:Label ID="LbldispalyName" runat="server" Text="Revenues mapped to the selected revenue" />
        <asp:Label ID="Lblshowpayaname" runat="server" />
        <asp:Repeater ID="rptBindRevenueListRepeater" runat="server">
            <ItemTemplate>
                <div class="mapped">
                    <span><%# Eval("MinName") %></span>
                    <span><%# Eval("RevenueCode") %></span>
                    <span><%# Eval("RevenueName") %></span>
                    <span><%# Eval("DateEntered", "{0:dd/MM/yyyy}") %></span>
                </div>
            </ItemTemplate>
        </asp:Repeater>
        <script>
            function bindParentMapRevenue(minId) {
                fetch('<%= ResolveUrl("~/Tiers/MapRevenueWithAgencyNewPage.aspx") %>/BindParentMapRevenue', {
                    method: 'POST', headers: { 'Content-Type': 'application/json; charset=utf-8' },
                    body: JSON.stringify({ selectedValue: parseInt(minId, 10) || 0 })
                }).then(function (r) { return r.json(); }).then(function (data) {
                    var ddl = document.getElementById('DdlRevName');
                    ddl.options.length = 1;
                    data.d.forEach(function (item) { ddl.add(new Option(item.Text, item.Value)); });
                });
            }
        </script>
    </form>
</body>
</html>
