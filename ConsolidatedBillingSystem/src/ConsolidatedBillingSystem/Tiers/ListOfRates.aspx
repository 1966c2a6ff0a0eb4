<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ListOfRates.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.ListOfRates" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Agencies with rates</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblMsg" runat="server" Visible="false" />
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Text="2" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="lbl_MerchantCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:PlaceHolder ID="PlaceHodaMDANo" runat="server" />
        <asp:DropDownList ID="DdlTaxYear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlTaxYear_SelectedIndexChanged" />
        <asp:PlaceHolder ID="PlaceHodaHarmsum" runat="server">
            <asp:Label ID="LblAssAmt" runat="server" />
            <asp:Label ID="LblAssItem" runat="server" />
            <asp:Label ID="LblPayAmt" runat="server" />
            <asp:Label ID="LblPayItems" runat="server" />
            <asp:Label ID="Lblbalances" runat="server" />
            <asp:Label ID="Lblbalancount" runat="server" />
            <asp:Label ID="LblAgencycount" runat="server" />
            <asp:Label ID="Lblpayercount" runat="server" />
        </asp:PlaceHolder>
        <asp:Repeater ID="VwSumHarmonizedRepeater" runat="server" OnItemCommand="VwSumHarmonizedRepeater_ItemCommand">
            <ItemTemplate>
                <div class="agency">
                    <span><%# Eval("MinName") %></span>
                    <span><%# Eval("RevenueCount") %> revenue heads</span>
                    <span><%# Eval("RateCount") %> rates</span>
                    <span><%# Eval("LocationRateCount") %> location amounts</span>
                    <asp:LinkButton ID="LnkDetails" runat="server" Text="Details" CommandName="ViewDetails" CommandArgument='<%# Eval("MinID") %>' />
                </div>
            </ItemTemplate>
        </asp:Repeater>
    </form>
</body>
</html>
