<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DisablePayerForAss.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.DisablePayerForAss" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Disable payer for assessment</title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Label ID="LblGudMsg" runat="server" />
        <asp:Label ID="lblBadMessage" runat="server" />
        <asp:Label ID="Lblbusi" runat="server" />
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Text="3" Visible="false" />
        <asp:DropDownList ID="DdlTaxAgent" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlTaxAgent_OnSelectedIndexChanged" />
        <asp:TextBox ID="TxtReason" runat="server" TextMode="MultiLine" />
        <asp:Button ID="BtnSave" runat="server" Text="Disable" OnClick="BtnSave_OnClick" />
        <table>
            <asp:Repeater ID="rptRevenuePaya" runat="server" OnItemDataBound="rptRevenuePaya_OnItemDataBound">
                <ItemTemplate>
                    <tr>
                        <td><%# Eval("AgentName") %></td>
                        <td><%# Eval("AgentUTIN") %></td>
                        <td><%# Eval("MinName") %></td>
                        <asp:HiddenField ID="HiddenAgentID" runat="server" Value='<%# Eval("AgentID") %>' />
                    </tr>
                    <asp:Repeater ID="rptRevenuePayaDetails" runat="server">
                        <ItemTemplate>
                            <tr>
                                <td><%# Eval("RevenueName") %></td>
                                <td><%# Eval("CategoryName") %></td>
                                <td><%# Eval("CategoryType") %></td>
                                <td><%# Eval("Location") %></td>
                                <td><%# Eval("Amount", "{0:N2}") %></td>
                                <td><%# Eval("UnpaidLiabilities", "{0:N2}") %></td>
                                <td><%# Eval("Total_Liabilities", "{0:N2}") %></td>
                            </tr>
                        </ItemTemplate>
                        <FooterTemplate>
                            <tr><td>Total</td><td><asp:Label ID="lblunpaid" runat="server" /></td></tr>
                        </FooterTemplate>
                    </asp:Repeater>
                </ItemTemplate>
            </asp:Repeater>
        </table>
    </form>
    <script>
        function ShowPopupGud() { alert(document.getElementById('LblGudMsg').innerText); }
        function ShowPopupBad() { alert(document.getElementById('lblBadMessage').innerText); }
    </script>
</body>
</html>
