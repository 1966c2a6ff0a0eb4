<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ViewCategorySubCat.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.ViewCategorySubCat" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Categories and sub-categories</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:PlaceHolder ID="DetermineMinistry" runat="server">
            <asp:DropDownList ID="DdlHarministry" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlHarministry_OnTextChanged" />
        </asp:PlaceHolder>
        <asp:Panel ID="PlaceHodaChk" runat="server">
            <asp:CheckBox ID="ChbAllMinis" runat="server" Text="All ministries" AutoPostBack="true" OnCheckedChanged="ChbAllMinis_OnCheckedChanged" />
        </asp:Panel>
        <asp:Repeater ID="RptCatSubCat" runat="server" OnItemDataBound="RptCatSubCat_OnItemDataBound">
            <ItemTemplate>
                <div class="category">
                    <asp:HiddenField ID="HiddenCategoryID" runat="server" Value='<%# Eval("CategoryID") %>' />
                    <span><%# Eval("RevenueName") %></span>
                    <span class="categoryname"><%# Eval("CategoryName") %></span>
                    <asp:Repeater ID="rptRptCatSubCatDetail" runat="server">
                        <ItemTemplate>
                            <span class="subcategory"><%# Eval("CategoryGrpName") %></span>
                        </ItemTemplate>
                    </asp:Repeater>
                </div>
            </ItemTemplate>
        </asp:Repeater>
        <asp:Repeater ID="RptHarmCatSubCat" runat="server" OnItemDataBound="RptHarmCatSubCat_OnItemDataBound">
            <ItemTemplate>
                <div class="category">
                    <asp:HiddenField ID="HiddenCategoryID" runat="server" Value='<%# Eval("CategoryID") %>' />
                    <span><%# Eval("MinName") %></span>
                    <span><%# Eval("RevenueName") %></span>
                    <span class="categoryname"><%# Eval("CategoryName") %></span>
                    <asp:Repeater ID="rptRptCatSubCatDetail" runat="server">
                        <ItemTemplate>
                            <span class="subcategory"><%# Eval("CategoryGrpName") %></span>
                        </ItemTemplate>
                    </asp:Repeater>
                </div>
            </ItemTemplate>
        </asp:Repeater>
    </form>
</body>
</html>
