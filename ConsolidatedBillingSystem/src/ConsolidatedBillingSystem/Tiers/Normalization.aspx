<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Normalization.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.Normalization" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Payment normalization</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblUserName" runat="server" />
        <asp:Label ID="LlbModuleID" runat="server" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:Label ID="LblAssReposID" runat="server" Visible="false" />
        <asp:Label ID="LblAsstRefNos" runat="server" Visible="false" />
        <asp:Label ID="Lblbusi" runat="server" />
        <asp:Label ID="LblGudMsg" runat="server" />
        <asp:Label ID="lblBadMessage" runat="server" />
        <asp:Button ID="BtnTriggerMsg" runat="server" Text="OK" />
        <asp:Label ID="LblMsg" runat="server" Text="Please select a valid tax year" />
        <asp:DropDownList ID="DdlTaxYear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlTaxYear_SelectedIndexChanged" />
        <asp:DropDownList ID="DdlTaxAgent" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlTaxAgent_SelectedIndexChanged" />
        <asp:Label ID="LblTotal" runat="server" />
        <asp:Label ID="LblTotalOutstanding" runat="server" />
        <asp:Panel ID="PanelTranstype" runat="server">
            <asp:DropDownList ID="ddlTransType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTransType_SelectedIndexChanged">
                <asp:ListItem Value="" Text="-- Select Confirmation Type --" />
                <asp:ListItem Value="1" Text="Individual assessments" />
                <asp:ListItem Value="2" Text="Bulk (demand notice)" />
            </asp:DropDownList>
            Total: <asp:Label ID="LblTotalBalances" runat="server" />
        </asp:Panel>
        Demand notice: <asp:Label ID="lblHarmRefNo" runat="server" />
        <asp:Panel ID="PanelBulkPayRefNo" runat="server">
            Payment ref. no: <asp:TextBox ID="BulkTxtPayRefNo" runat="server" />
            <asp:Button ID="BtnSave" runat="server" Text="Confirm" OnClick="BtnSave_Click" />
        </asp:Panel>
        <asp:Panel ID="PanelAppdPayer" runat="server">
            <asp:Repeater ID="RptApprovedPayer" runat="server">
                <HeaderTemplate><table><tr><th>Item</th><th>Agency</th><th>Revenue</th><th>Outstanding</th><th>Payment ref. no</th><th>Amount paid</th></tr></HeaderTemplate>
                <ItemTemplate>
                    <tr><td><asp:Label ID="lblItemRefNo" runat="server" Text='<%# Eval("ItemRefNo") %>' /></td><td><%# Eval("MinName") %></td>
                        <td><%# Eval("RevenueName") %></td><td><%# Eval("OutStandingLiabilities", "{0:N2}") %></td>
                        <td><asp:TextBox ID="TxtPayRefNo" runat="server" /></td><td><asp:TextBox ID="TxtAmtPaid" runat="server" /></td></tr>
                </ItemTemplate>
                <FooterTemplate>
                    </table>
                    <asp:PlaceHolder ID="trEmpty" runat="server" Visible="false">No record available.</asp:PlaceHolder>
                </FooterTemplate>
            </asp:Repeater>
            <asp:Button ID="BtnSingleSave" runat="server" Text="Confirm" OnClick="BtnSingleSave_Click" />
        </asp:Panel>
        <asp:Button ID="BtnNorm" runat="server" Text="Normalize" />
        <asp:Button ID="BtnCancel" runat="server" Text="Cancel" OnClick="BtnCancel_Click" />
        <asp:Panel ID="PanelReceiptDetails" runat="server">
            <asp:Repeater ID="RptReceitDetails" runat="server" />
        </asp:Panel>
    </form>
</body>
</html>
