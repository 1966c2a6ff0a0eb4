<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="FreshAssessment.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.FreshAssessment" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Fresh assessment</title>
    <script>
        function ShowPopupGud() { alert(document.getElementById('LblGudMsg').innerText); }
        function ShowPopupBad() { alert(document.getElementById('lblBadMessage').innerText); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:Label ID="LblAssCurYrID" runat="server" Visible="false" />
        <asp:Label ID="LblAssessmentApprovalCode" runat="server" Visible="false" />
        <asp:Label ID="LblGudMsg" runat="server" />
        <asp:Label ID="lblBadMessage" runat="server" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:DropDownList ID="DdlTaxYear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlTaxYear_SelectedIndexChanged" />
        <asp:DropDownList ID="DdlTaxAgent" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlTaxAgent_SelectedIndexChanged" />
        <asp:HiddenField ID="HfPayerUtin" runat="server" />
        <asp:Label ID="LblgaId" runat="server" />
        <asp:Label ID="LblEmail" runat="server" />
        <asp:Label ID="LblPhone" runat="server" />
        <asp:TextBox ID="TxtLocAdd" runat="server" />
        <asp:Repeater ID="RptPayerFreshAsst" runat="server">
            <ItemTemplate>
                <asp:Label ID="lblrevname" runat="server" Text='<%# Eval("RevenueName") %>' />
                <asp:Label ID="lblAliasname" runat="server" Text='<%# Eval("Alias") %>' />
                <asp:Label ID="LblLocationNames" runat="server" Text='<%# Eval("LocationName") %>' />
                <asp:Label ID="Lblrevlocaddrs" runat="server" Text='<%# Eval("RevLocAddress") %>' />
                <asp:Label ID="lblamt" runat="server" Text='<%# Eval("Amount") %>' />
                <asp:Label ID="lblAmountUnpaid" runat="server" Text='<%# Eval("UnpaidLiabilities") %>' />
                <asp:Label ID="lblMyId" runat="server" Text='<%# Eval("RevenueID") %>' Visible="false" />
                <asp:Label ID="LblsrevlocID" runat="server" Text='<%# Eval("RevLocID") %>' Visible="false" />
                <asp:Label ID="LblRevPayerId" runat="server" Text='<%# Eval("RevPayerID") %>' Visible="false" />
                <asp:HiddenField ID="Hiddenunpaid" runat="server" Value='<%# Eval("UnpaidLiabilities") %>' />
                <asp:HiddenField ID="HiddenFieldAgentUTIN" runat="server" Value='<%# Eval("AgentUTIN") %>' /><br />
            </ItemTemplate>
        </asp:Repeater>
        <asp:Label ID="LblTotal" runat="server" />
        <asp:Label ID="LblTotalOutstanding" runat="server" />
        <asp:Label ID="LblTotalBalances" runat="server" />
        <asp:Button ID="BtnSave" runat="server" Text="Assess" OnClick="BtnSave_Click" />
    </form>
</body>
</html>
