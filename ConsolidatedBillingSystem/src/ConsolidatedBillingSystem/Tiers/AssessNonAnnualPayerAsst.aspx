<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AssessNonAnnualPayerAsst.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.AssessNonAnnualPayerAsst" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Approve non-annual assessments</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblUserName" runat="server" />
        <asp:Label ID="LlbModuleID" runat="server" Text="4" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Label ID="LblGudMsg" runat="server" />
        <asp:Label ID="lblBadMessage" runat="server" />
        <asp:Button ID="BtnTriggerMsg" runat="server" Text="OK" />
        <asp:Repeater ID="rptAssPayerApp" runat="server" OnItemDataBound="rptAssPayerApp_OnItemDataBound">
            <ItemTemplate>
                <div>
                    <asp:CheckBox ID="cbSelect" runat="server" />
                    <asp:HiddenField ID="HiddenAssReposID" runat="server" Value='<%# Eval("AssReposId") %>' />
                    <asp:HiddenField ID="HfTaxYearId" runat="server" Value='<%# Eval("TaxYearId") %>' />
                    <asp:HiddenField ID="HfYear" runat="server" Value='<%# Eval("Year") %>' />
                    <asp:HiddenField ID="HfAssReposRefNo" runat="server" Value='<%# Eval("AssReposRefNo") %>' />
                    <asp:HiddenField ID="HfCreatedByID" runat="server" Value='<%# Eval("CreatedById") %>' />
                    <%# Eval("AssReposRefNo") %> <%# Eval("AgentName") %> <%# Eval("Year") %> <%# Eval("Total", "{0:N2}") %>
                    <asp:TextBox ID="TxtReason" runat="server" />
                    <asp:Repeater ID="rptAprvpayerAssDetails" runat="server">
                        <ItemTemplate>
                            <div><%# Eval("RevenueRefNo") %> <%# Eval("RevenueName") %> <%# Eval("CategoryName") %> <%# Eval("LocationName") %> <%# Eval("OutStandingLiabilities", "{0:N2}") %></div>
                        </ItemTemplate>
                        <FooterTemplate><asp:Label ID="lblunpaid" runat="server" /></FooterTemplate>
                    </asp:Repeater>
                </div>
            </ItemTemplate>
        </asp:Repeater>
        <asp:Repeater ID="rptAprvpayerAssDetailsFinal" runat="server">
            <ItemTemplate>
                <asp:HiddenField ID="HiddenasstRefNo1" runat="server" Value='<%# Eval("AssReposRefNo") %>' />
                <asp:HiddenField ID="Hiddenunpaid1" runat="server" Value='<%# Eval("OutStandingLiabilities") %>' />
                <asp:HiddenField ID="Hiddenlevel1" runat="server" Value='<%# Eval("Alias") %>' />
                <asp:HiddenField ID="HiddenAgentUtin1" runat="server" Value='<%# Eval("AgentUTIN") %>' />
                <asp:HiddenField ID="HiddenRevName1" runat="server" Value='<%# Eval("RevenueName") %>' />
            </ItemTemplate>
        </asp:Repeater>
        <asp:Button ID="Btnapprd" runat="server" Text="Approve" OnClick="Btnapprd_OnClick" />
        <asp:Button ID="Btndisapprd" runat="server" Text="Disapprove" OnClick="Btndisapprd_OnClick" />
        <asp:Button ID="Btnreset" runat="server" Text="Reset" OnClick="Btnreset_OnClick" />
    </form>
    <script>
        function ShowPopupGud() { alert(document.getElementById('LblGudMsg').innerText); }
        function ShowPopupBad() { alert(document.getElementById('lblBadMessage').innerText); }
        function Validate() { return confirm('Disapprove the selected assessment(s)?'); }
    </script>
</body>
</html>
