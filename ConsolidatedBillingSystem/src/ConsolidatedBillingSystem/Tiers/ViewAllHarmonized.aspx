<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ViewAllHarmonized.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.ViewAllHarmonized" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Generate demand notices</title>
    <script>
        function ShowPopupGud() { alert(document.getElementById('LblGudMsg').innerText); }
        function ShowPopupBad() { alert(document.getElementById('lblBadMessage').innerText); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:Label ID="lbl_HarmID" runat="server" Visible="false" />
        <asp:Label ID="Lblpayaname" runat="server" Visible="false" />
        <asp:Label ID="Lblpayaid" runat="server" Visible="false" />
        <asp:Label ID="LblPresentAddress" runat="server" Visible="false" />
        <asp:Label ID="LblGudMsg" runat="server" />
        <asp:Label ID="lblBadMessage" runat="server" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:PlaceHolder ID="PlaceHarmForMins" runat="server">
            <asp:DropDownList ID="Ddltaxyear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Ddltaxyear_SelectedIndexChanged" />
            <asp:Repeater ID="rptGenHarmonizedAssest" runat="server">
                <HeaderTemplate><table><tr><th></th><th>UTIN</th><th>Payer</th><th>Address</th><th>Amount</th><th>Agencies mapped</th><th>Agencies assessed</th></tr></HeaderTemplate>
                <ItemTemplate>
                    <tr>
                        <td><asp:CheckBox ID="chkRow" runat="server" /><asp:Label ID="LblMinID" runat="server" Text='<%# Eval("MinId") %>' Visible="false" /></td>
                        <td><asp:Label ID="lblagentutin" runat="server" Text='<%# Eval("AgentUtin") %>' /></td>
                        <td><asp:Label ID="lblAgentName" runat="server" Text='<%# Eval("AgentName") %>' /></td>
                        <td><asp:Label ID="lblPresentAddress" runat="server" Text='<%# Eval("PresentAddress") %>' /></td>
                        <td><%# Eval("TotalLiabilities", "{0:N2}") %></td>
                        <td><%# Eval("ExpectedMinsCount") %></td>
                        <td><%# Eval("AvailableAsstm") %></td>
                    </tr>
                </ItemTemplate>
                <FooterTemplate></table></FooterTemplate>
            </asp:Repeater>
            <asp:Button ID="lblgenerate" runat="server" Text="Generate" OnClick="lblgenerate_Click" />
        </asp:PlaceHolder>
    </form>
</body>
</html>
