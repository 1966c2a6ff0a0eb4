<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GenerateManualHarmOverride.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.GenerateManualHarmOverride" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Approve demand notices by assessment</title>
    <script>
        function ShowPopupGud() { alert(document.getElementById('LblGudMsg').innerText); }
        function ShowPopupBad() { alert(document.getElementById('lblBadMessage').innerText); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:Label ID="lbl_HarmID" runat="server" Visible="false" />
        <asp:Label ID="Lblpayaname" runat="server" Visible="false" />
        <asp:Label ID="Lblpayaid" runat="server" Visible="false" />
        <asp:Label ID="LblMincode" runat="server" Visible="false" />
        <asp:Label ID="LblPresentAddress" runat="server" Visible="false" />
        <asp:Label ID="LblGudMsg" runat="server" />
        <asp:Label ID="lblBadMessage" runat="server" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Label ID="lblCount" runat="server" />
        <asp:PlaceHolder ID="PlaceHarmForMins" runat="server">
            <asp:DropDownList ID="Ddltaxyear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Ddltaxyear_OnSelectedIndexChanged" />
            <asp:Repeater ID="VwRevenueListRepeater" runat="server" OnItemDataBound="VwRevenueListRepeater_OnItemDataBound" OnItemCommand="VwRevenueListRepeater_ItemCommand">
                <HeaderTemplate><table><tr><th></th><th>UTIN</th><th>Payer</th><th>Address</th><th>Assessment</th><th>Agency</th><th>Amount</th><th>Agencies mapped</th><th>Agencies assessed</th><th></th></tr></HeaderTemplate>
                <ItemTemplate>
                    <tr>
                        <td><asp:CheckBox ID="cbSelect" runat="server" /></td>
                        <td><asp:Label ID="lblagentid" runat="server" Text='<%# Eval("AgentUtin") %>' /></td>
                        <td><asp:Label ID="lblAgentName" runat="server" Text='<%# Eval("AgentName") %>' /></td>
                        <td><asp:Label ID="lblPresentAddress" runat="server" Text='<%# Eval("PresentAddress") %>' /></td>
                        <td><asp:Label ID="LblAssRepoRefNo" runat="server" Text='<%# Eval("AssReposRefNo") %>' /></td>
                        <td><%# Eval("MinName") %></td>
                        <td><asp:Label ID="Lbltotalamount" runat="server" Text='<%# Eval("TotalLiabilities") %>' /></td>
                        <td><asp:Label ID="lblexpectMinAsst" runat="server" Text='<%# Eval("ExpectedMinsCount") %>' /></td>
                        <td><asp:Label ID="lblAvalMinsAsst" runat="server" Text='<%# Eval("AvailableAsstm") %>' /></td>
                        <td>
                            <asp:Label ID="lblGudStatus" runat="server" Text="Complete" />
                            <asp:Label ID="lblFailStatus" runat="server" Text="Pending" />
                            <asp:LinkButton ID="LnkViewDetails" runat="server" CommandName="ViewDetails" CommandArgument='<%# Eval("AgentUtin") %>' Text="View" />
                        </td>
                    </tr>
                </ItemTemplate>
                <FooterTemplate></table></FooterTemplate>
            </asp:Repeater>
            <asp:Button ID="lblgenerate" runat="server" Text="Approve" OnClick="lblgenerate_OnClick" />
        </asp:PlaceHolder>
    </form>
</body>
</html>
