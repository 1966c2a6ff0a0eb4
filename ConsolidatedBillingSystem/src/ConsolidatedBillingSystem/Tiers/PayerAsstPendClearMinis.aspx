<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PayerAssPendClearMinis.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.PayerAsstPendClearMinis" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Agencies' assessments of the payer</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblUserName" runat="server" />
        <asp:Label ID="LlbModuleID" runat="server" Text="4" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:Label ID="LblAgentSessionUtin" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="Lbldbagentname" runat="server" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Label ID="LblMsgExpected" runat="server" />
        <asp:PlaceHolder ID="PlaceHodaMDANo" runat="server" />
        <asp:Panel ID="panelmda" runat="server"><asp:Label ID="lblValueId" runat="server" /></asp:Panel>
        <asp:Panel ID="panelGeneral" runat="server" />
        <asp:Panel ID="panelHarm" runat="server" />
        <asp:Repeater ID="VwExpectedMinsAsst" runat="server" OnItemCommand="VwavailMinsAsst_OnItemCommand">
            <ItemTemplate>
                <div>
                    <asp:Label ID="lblExAsstMinsID" runat="server" Text='<%# Eval("MinID") %>' />
                    <%# Eval("MinName") %>
                    <asp:Label ID="lblGudStatus" runat="server" Text="Assessed" />
                    <asp:Label ID="lblFailStatus" runat="server" Text="Pending" />
                    <asp:LinkButton ID="LnkViewDetails" runat="server" CommandName="ViewDetails" CommandArgument='<%# Eval("AgentUTIN") %>' Text="View" />
                </div>
            </ItemTemplate>
        </asp:Repeater>
        <asp:Button ID="lblsave" runat="server" Text="Details" OnClick="lblsave_OnClick" />
    </form>
</body>
</html>
