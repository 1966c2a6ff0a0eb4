<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RateCategry.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.RateCategry" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Rates by category</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblMsg" runat="server" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Text="2" Visible="false" />
        <asp:PlaceHolder ID="DetermineMinistry" runat="server">
            <asp:DropDownList ID="DdlHarministry" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlHarministry_OnTextChanged" />
            <asp:Panel ID="Panel2" runat="server">
                <asp:CheckBox ID="ChbAllMinis" runat="server" Text="All ministries" AutoPostBack="true" OnCheckedChanged="ChbAllMinis_OnCheckedChanged" />
            </asp:Panel>
        </asp:PlaceHolder>
        <asp:Repeater ID="RptRevenueRateList" runat="server" OnItemDataBound="RptRevenueRateList_OnItemDataBound">
            <ItemTemplate>
                <div class="rate">
                    <asp:HiddenField ID="HiddenRevdespID" runat="server" Value='<%# Eval("RevdespID") %>' />
                    <span><%# Eval("RevenueName") %></span>
                    <span><%# Eval("Alias") %></span>
                    <span><%# Eval("CategoryName") %></span>
                    <span><%# Eval("FrequencyName") %></span>
                    <span><%# Eval("Status") %></span>
                    <asp:Repeater ID="rptRevenueRateListDetails" runat="server">
                        <ItemTemplate>
                            <span class="amount"><%# Eval("LocationName") %>: <%# Eval("Amount", "{0:N2}") %></span>
                        </ItemTemplate>
                    </asp:Repeater>
                </div>
            </ItemTemplate>
        </asp:Repeater>
        <asp:Repeater ID="RptRevenueRateListHarm" runat="server" OnItemDataBound="RptRevenueRateListHarm_OnItemDataBound">
            <ItemTemplate>
                <div class="rate">
                    <asp:HiddenField ID="HiddenRevdespID" runat="server" Value='<%# Eval("RevdespID") %>' />
                    <span><%# Eval("MinName") %></span>
                    <span><%# Eval("RevenueName") %></span>
                    <span><%# Eval("Alias") %></span>
                    <span><%# Eval("CategoryName") %></span>
                    <span><%# Eval("FrequencyName") %></span>
                    <span><%# Eval("Status") %></span>
                    <asp:Repeater ID="rptHarmRevenueRateListDetails" runat="server">
                        <ItemTemplate>
                            <span class="amount"><%# Eval("LocationName") %>: <%# Eval("Amount", "{0:N2}") %></span>
                        </ItemTemplate>
                    </asp:Repeater>
                </div>
            </ItemTemplate>
        </asp:Repeater>
    </form>
</body>
</html>
