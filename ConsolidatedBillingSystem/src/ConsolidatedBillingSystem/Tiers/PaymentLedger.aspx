<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PaymentLedger.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.PaymentLedger" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Payment ledger</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblUserName" runat="server" />
        <asp:Label ID="LlbModuleID" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:PlaceHolder ID="PlaceHarmForMins" runat="server">
            <asp:DropDownList ID="DdlHarministry" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlHarministry_OnSelectedIndexChanged" />
        </asp:PlaceHolder>
        <asp:DropDownList ID="DdlTaxPayer" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlTaxPayer_OnSelectedIndexChanged" />
        <asp:Repeater ID="rptpayapayledger" runat="server" OnItemDataBound="rptpayapayledger_OnItemDataBound">
            <HeaderTemplate><table><tr><th>Date</th><th>Reference</th><th>Narration</th><th>Debit</th><th>Credit</th><th>Balance</th></tr></HeaderTemplate>
            <ItemTemplate>
                <tr><td><%# Eval("CreatedDate", "{0:dd/MM/yyyy}") %></td><td><%# Eval("AssessmentRefNo") %></td><td><%# Eval("Narration") %></td>
                    <td><%# Eval("Debit", "{0:N2}") %></td><td><%# Eval("Credit", "{0:N2}") %></td><td><%# Eval("Balance", "{0:N2}") %></td></tr>
            </ItemTemplate>
            <FooterTemplate>
                </table>
                <asp:PlaceHolder ID="trEmpty" runat="server" Visible="false">No record found.</asp:PlaceHolder>
                <div id="dvNoRecords" runat="server" visible="false"></div>
            </FooterTemplate>
        </asp:Repeater>
    </form>
</body>
</html>
