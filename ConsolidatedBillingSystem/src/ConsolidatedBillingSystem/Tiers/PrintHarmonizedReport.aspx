<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PrintHarmonizedReport.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.PrintHarmonizedReport" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Demand notice</title>
    <script>
        function printNotice() {
            fetch('<%= ResolveUrl("~/Tiers/PrintHarmonizedReport.aspx/SetPrintedValue") %>', {
                method: 'POST',
                headers: { 'Content-Type': 'application/json; charset=utf-8' },
                body: JSON.stringify({ cUsersInformation: { InstitutionCode: document.getElementById('HiddenFieldInstitutionCode').value, HarmId: document.getElementById('HiddenFieldHarmID').value } })
            }).then(function () { window.print(); });
            return false;
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblgeturlInstcode" runat="server" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:Label ID="lblHarmID" runat="server" Visible="false" />
        <asp:Label ID="lblselectedYear" runat="server" Visible="false" />
        <asp:Label ID="LblSignatureSettingsId" runat="server" Visible="false" />
        <asp:Label ID="LblSignatureUrl" runat="server" Visible="false" />
        <asp:HiddenField ID="HiddenFieldInstitutionCode" runat="server" />
        <asp:HiddenField ID="HiddenFieldHarmID" runat="server" />
        <asp:LinkButton ID="printpagebutton" runat="server" Text="Print" OnClientClick="return printNotice();" />
        <asp:Button ID="BtnSetPrintedValue" runat="server" Text="Printed" OnClick="BtnSetPrintedValue_OnClick" />
        <asp:Panel ID="Panel1" runat="server">
            <img src="<%= ResolveUrl(InslogintImg) %>" alt="" />
            <asp:Label ID="Lbl" runat="server" />
            <asp:Panel ID="Panel2" runat="server">
                <asp:Label ID="LblSalutation" runat="server" /> <asp:Label ID="LblAgentName" runat="server" /><br />
                <asp:Label ID="Lbladdress" runat="server" /><br />
                <asp:Label ID="LblPhone" runat="server" /><br />
                Reference: <asp:Label ID="LblAssRefNo" runat="server" /><br />
                Date: <asp:Label ID="Lbldate" runat="server" /><asp:Label ID="Lblreminderdate" runat="server" />
            </asp:Panel>
            <asp:Panel ID="PanelNoticed" runat="server">
                <asp:Label ID="Label2" runat="server" Text="Reminder" />
                <asp:Label ID="LblStateNameNoticed" runat="server" />
                <asp:Label ID="LblPeriod" runat="server" />
                Outstanding: <asp:Label ID="LblTotalNoticed" runat="server" />
                <asp:Label ID="Label5" runat="server" Text="Days given:" /> <asp:Label ID="LblAssRefNoNoticed" runat="server" />
            </asp:Panel>
            <asp:Panel ID="PanelFinalReminder" runat="server">
                <asp:Label ID="Label8" runat="server" Text="Final reminder" />
                <asp:Label ID="LblStateNameFinalNoticed" runat="server" />
                <asp:Label ID="Label9" runat="server" Text="First demand notice of" /> <asp:Label ID="LblLetterDate" runat="server" />
                <asp:Label ID="Label6" runat="server" Text="Outstanding:" /> <asp:Label ID="LblTotalFinalNoticed" runat="server" />
                <asp:Label ID="Lblsigline" runat="server" />
                <asp:Label ID="LblSignatoryTitle" runat="server" /> <asp:Label ID="lblstatesignedfinal" runat="server" /> <asp:Label ID="LblSignatoryOffice" runat="server" />
            </asp:Panel>
            <asp:Panel ID="PanelHarmonized" runat="server">
                <asp:Label ID="LblStateName1" runat="server" /> <asp:Label ID="LblStateName2" runat="server" />
                Demand notice for <asp:Label ID="LblYear" runat="server" />
                <asp:Label ID="LblMinget" runat="server" /> <asp:Label ID="LblParentAssRefNo" runat="server" />
                <asp:Repeater ID="RptViewAssReposCom" runat="server">
                    <HeaderTemplate><table><tr><th>Agency</th><th>Revenue</th><th>Item</th><th>Amount</th></tr></HeaderTemplate>
                    <ItemTemplate><tr><td><%# Eval("MinName") %></td><td><%# Eval("RevenueName") %></td><td><%# Eval("ItemRefNo") %></td><td><%# Eval("TotalLiabilities", "{0:N2}") %></td></tr></ItemTemplate>
                    <FooterTemplate><tr><td colspan="3">Total</td><td><asp:Label ID="lblunpaid" runat="server" /></td></tr></table></FooterTemplate>
                </asp:Repeater>
                <asp:GridView ID="GridViewHarmAss" runat="server" AutoGenerateColumns="false" ShowFooter="true">
                    <Columns>
                        <asp:BoundField DataField="ItemRefNo" HeaderText="Item" />
                        <asp:BoundField DataField="MinName" HeaderText="Agency" />
                        <asp:BoundField DataField="RevenueName" HeaderText="Revenue" />
                        <asp:BoundField DataField="CategoryName" HeaderText="Category" />
                        <asp:BoundField DataField="LocationName" HeaderText="Location" />
                        <asp:BoundField DataField="TotalLiabilities" HeaderText="Amount" DataFormatString="{0:N2}" />
                    </Columns>
                </asp:GridView>
                Total: <asp:Label ID="LblTotal" runat="server" />
                Pay to <asp:Label ID="LblStateForPay" runat="server" /> <asp:Label ID="LblStateName4" runat="server" />
                <asp:Label ID="LblOfficeAddress" runat="server" /> <asp:Label ID="LblOfficeAddress1" runat="server" /> <asp:Label ID="LblOfficeAddress2" runat="server" />
                <asp:Label ID="Label3" runat="server" />
                <img src="<%= InsCmbsImg %>" alt="" />
                <asp:Label ID="LblSignatoryTitle2" runat="server" /> <asp:Label ID="lblstatesigned" runat="server" /> <asp:Label ID="LblSignatoryOffice2" runat="server" />
            </asp:Panel>
        </asp:Panel>
        <asp:LinkButton ID="printpagebutton1" runat="server" Text="Print" OnClientClick="return printNotice();" />
    </form>
</body>
</html>
