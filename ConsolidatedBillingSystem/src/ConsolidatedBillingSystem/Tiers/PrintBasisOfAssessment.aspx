<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PrintBasisOfAssessment.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.PrintBasisOfAssessment" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Basis of assessment</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblgeturlInstcode" runat="server" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:Label ID="lblHarmID" runat="server" Visible="false" />
        <asp:Panel ID="Panel1" runat="server">
            <asp:Label ID="LblStateName" runat="server" />
            <asp:Label ID="Label1" runat="server" />
            <asp:Label ID="LblAgentName" runat="server" />
            <asp:Label ID="Lbl" runat="server" />
        </asp:Panel>
        <asp:Panel ID="Panel2" runat="server">
            <asp:GridView ID="GridViewHarmAss" runat="server" AutoGenerateColumns="false" ShowFooter="true">
                <Columns>
                    <asp:BoundField DataField="MinName" HeaderText="Agency" />
                    <asp:BoundField DataField="RevenueName" HeaderText="Revenue" />
                    <asp:BoundField DataField="CategoryName" HeaderText="Category" />
                    <asp:BoundField DataField="LocationName" HeaderText="Location" />
                    <asp:BoundField DataField="AmountPaid" HeaderText="Paid" DataFormatString="{0:N2}" />
                    <asp:BoundField DataField="OutStandingLiabilities" HeaderText="Outstanding" DataFormatString="{0:N2}" />
                </Columns>
            </asp:GridView>
        </asp:Panel>
        <asp:LinkButton ID="printpagebutton" runat="server" Text="Print" OnClientClick="window.print(); return false;" />
        <asp:LinkButton ID="printpagebutton1" runat="server" Text="Print" OnClientClick="window.print(); return false;" />
    </form>
</body>
</html>
