<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RevLocationName.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.RevLocationName" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Revenue locations</title>
    <script>
        function ShowPopupGud() { alert(document.getElementById('LblGudMsg').innerText); }
        function ShowPopupBad() { alert(document.getElementById('lblBadMessage').innerText); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Text="2" Visible="false" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:DropDownList ID="DdlRevName" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlRevName_SelectedIndexChanged" />
        <input type="button" id="Btnadd" runat="server" value="Add location" />
        <asp:Button ID="BtnSubPayment" runat="server" Text="New location" OnClick="BtnSubPayment_OnClick" />
        <asp:PlaceHolder ID="PlaceHoldaLocName" runat="server">
            <asp:TextBox ID="txtLocName" runat="server" />
            <asp:Label ID="LblLocalIDds" runat="server" Visible="false" />
        </asp:PlaceHolder>
        <asp:PlaceHolder ID="PlaceHodaLocNamedits" runat="server">
            <asp:TextBox ID="txtlocnamedits" runat="server" />
        </asp:PlaceHolder>
        <asp:PlaceHolder ID="PlcHodacatonly" runat="server">
            <asp:Button ID="Btnedit" runat="server" Text="Update" OnClick="Btnedit_OnClick" />
            <asp:Button ID="BtnSave" runat="server" Text="Save" OnClick="BtnSave_Click" />
        </asp:PlaceHolder>
        <asp:Repeater ID="RptRevenueLocation" runat="server" OnItemCommand="RptRevenueLocation_OnItemCommand">
            <HeaderTemplate><table><tr><th>Location</th><th>Approved</th><th></th></tr></HeaderTemplate>
            <ItemTemplate>
                <tr>
                    <td><%# Eval("LocationName") %></td>
                    <td><%# Eval("IsApproved") %></td>
                    <td>
                        <asp:Button ID="BtnEditRow" runat="server" Text="Edit" CommandName="EditRow" CommandArgument='<%# Eval("LocationID") %>' />
                        <asp:Button ID="BtnDeleteRow" runat="server" Text="Delete" CommandName="DeleteRow" CommandArgument='<%# Eval("LocationID") %>' />
                    </td>
                </tr>
            </ItemTemplate>
            <FooterTemplate></table></FooterTemplate>
        </asp:Repeater>
        <asp:Label ID="lblBadMessage" runat="server" />
        <asp:Label ID="LblGudMsg" runat="server" />
    </form>
</body>
</html>
