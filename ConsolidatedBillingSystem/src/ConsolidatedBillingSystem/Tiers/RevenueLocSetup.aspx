<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RevenueLocation.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.RevenueLocSetup" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Revenue rates per location</title>
    <script>
        function ShowPopupGud() { alert(document.getElementById('LblGudMsg').innerText); }
        function ShowPopupBad() { alert(document.getElementById('lblBadMessage').innerText); }
        function Validate() { return true; }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblBadMessage" runat="server" />
        <asp:Label ID="LblGudMsg" runat="server" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="Label1" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Text="2" Visible="false" />
        <asp:DropDownList ID="DdlRevID" runat="server" Visible="false" />
        <asp:DropDownList ID="DdlCatTyID" runat="server" Visible="false" />
        <asp:Button ID="Btnedit" runat="server" Text="Edit" />
        <asp:Panel ID="PanelRevLocSetup" runat="server">
            <asp:DropDownList ID="DdlRevName" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlRevName_SelectedIndexChanged" />
            <asp:DropDownList ID="DdlFreName" runat="server" />
            <asp:DropDownList ID="DdlRevMode" runat="server" />
            <asp:PlaceHolder ID="PlaceHoldaCategory" runat="server">
                <asp:DropDownList ID="DdlCatName" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlCatName_SelectedIndexChanged" />
            </asp:PlaceHolder>
            <asp:PlaceHolder ID="PlaceHodaSubCat" runat="server">
                <asp:DropDownList ID="DdlCatType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlCatType_SelectedIndexChanged" />
            </asp:PlaceHolder>
            <asp:Label ID="LblrevcattypeID" runat="server" Visible="false" />
        </asp:Panel>
        <asp:Panel ID="PanelHodaLocationDetails" runat="server">
            <asp:PlaceHolder ID="PlaceHodaHeading" runat="server"><h3>Amount per location</h3></asp:PlaceHolder>
            <asp:PlaceHolder ID="PlaceHolderGrid" runat="server">
                <asp:Repeater ID="RptRevenueLocation" runat="server">
                    <HeaderTemplate><table><tr><th>Location</th><th>Amount</th></tr></HeaderTemplate>
                    <ItemTemplate>
                        <tr>
                            <td><asp:Label ID="lblMyId" runat="server" Text='<%# Eval("LocationID") %>' Visible="false" /><%# Eval("LocationName") %></td>
                            <td><asp:TextBox ID="txtAmount" runat="server" /></td>
                        </tr>
                    </ItemTemplate>
                    <FooterTemplate></table></FooterTemplate>
                </asp:Repeater>
            </asp:PlaceHolder>
            <asp:PlaceHolder ID="PlaceHoldaexist" runat="server">
                <asp:Repeater ID="RepeaterRevenueRateNew" runat="server" OnItemCommand="RepeaterRevenueRateNew_OnItemCommand">
                    <HeaderTemplate><table><tr><th>Category</th><th>Sub category</th><th>Frequency</th><th>Location</th><th>Amount</th><th>Approved</th><th></th></tr></HeaderTemplate>
                    <ItemTemplate>
                        <tr>
                            <td><asp:Label ID="LblrevcattypeID" runat="server" Text='<%# Eval("RevCatTypeID") %>' Visible="false" /><%# Eval("CategoryName") %></td>
                            <td><%# Eval("CategoryType") %></td>
                            <td><%# Eval("FrequencyName") %></td>
                            <td><%# Eval("LocationName") %></td>
                            <td><%# Eval("Amount") %></td>
                            <td><%# Eval("IsApprovedForLocal") %></td>
                            <td>
                                <asp:Button ID="BtnEditRow" runat="server" Text="Modify" CommandName="EditRow" CommandArgument='<%# Eval("RevLocID") %>' />
                                <asp:Button ID="BtnDeleteRow" runat="server" Text="Delete" CommandName="DeleteRow" CommandArgument='<%# Eval("RevLocID") %>' />
                            </td>
                        </tr>
                    </ItemTemplate>
                    <FooterTemplate></table></FooterTemplate>
                </asp:Repeater>
            </asp:PlaceHolder>
        </asp:Panel>
        <asp:PlaceHolder ID="PlcHodacatonly" runat="server">
            <asp:Button ID="BtnSave" runat="server" Text="Save" OnClick="BtnSave_Click" />
            <asp:Button ID="BtnReset" runat="server" Text="Reset" OnClick="BtnReset_Click" />
        </asp:PlaceHolder>
        <asp:HiddenField ID="HiddenSelRev" runat="server" />
        <asp:Button ID="BtnTrigger" runat="server" Text="Revenue rates" OnClick="BtnTrigger_OnClick" />
    </form>
</body>
</html>
