<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PayerAssmtReversalHarmApp.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.PayerAssmtReversalHarmApp" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Board approval of assessment reversals</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblUserName" runat="server" />
        <asp:Label ID="LlbModuleID" runat="server" Text="4" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:Label ID="LblAsstRefNos" runat="server" Visible="false" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Label ID="LblGudMsg" runat="server" />
        <asp:Label ID="lblBadMessage" runat="server" />
        <asp:Button ID="BtnTriggerMsg" runat="server" Text="OK" />
        <asp:Repeater ID="rptAsstReversalApp" runat="server" OnItemDataBound="rptAsstReversalApp_OnItemDataBound">
            <ItemTemplate>
                <div>
                    <asp:CheckBox ID="cbSelect" runat="server" />
                    <asp:HiddenField ID="HiddenAssReposID" runat="server" Value='<%# Eval("AssReposId") %>' />
                    <asp:Label ID="LblAssReposRefNo" runat="server" Text='<%# Eval("AssReposRefNo") %>' />
                    <asp:Label ID="lblagentutin" runat="server" Text='<%# Eval("AgentUtin") %>' />
                    <asp:Label ID="Lbldagentid" runat="server" Text='<%# Eval("AgentId") %>' Visible="false" />
                    <asp:Label ID="Lblminid" runat="server" Text='<%# Eval("MinId") %>' Visible="false" />
                    <%# Eval("MinName") %> <%# Eval("AgentName") %> <%# Eval("Year") %> <%# Eval("Total", "{0:N2}") %> <%# Eval("ReversalComment") %>
                    <asp:Label ID="lblReversalType" runat="server" Text='<%# Eval("ReversalType") %>' />
                    <asp:Label ID="lblReversalTypeId" runat="server" Text='<%# Eval("ReversalTypeId") %>' Visible="false" />
                    <asp:HiddenField ID="HiddenFieldMinID" runat="server" Value='<%# Eval("MinId") %>' />
                    <asp:HiddenField ID="HfPayerUtin" runat="server" Value='<%# Eval("AgentUtin") %>' />
                    <asp:HiddenField ID="HfReversalRequestId" runat="server" Value='<%# Eval("ReversalTypeId") %>' />
                    <asp:HiddenField ID="HfHarmRequest" runat="server" Value='<%# Eval("HarmRequest") %>' />
                    <asp:HiddenField ID="hiddenMinCode" runat="server" Value='<%# Eval("MinId") %>' />
                    <asp:TextBox ID="TxtReason" runat="server" />
                    <asp:Repeater ID="rptAprvpayerAssDetails" runat="server">
                        <ItemTemplate>
                            <div>
                                <asp:Label ID="LblAsstItemRefNoId" runat="server" Text='<%# Eval("RevdespID") %>' Visible="false" />
                                <asp:Label ID="LblAsstItemRefNo" runat="server" Text='<%# Eval("RevenueRefNo") %>' />
                                <asp:Label ID="LblminidInner" runat="server" Text='<%# Eval("MinID") %>' Visible="false" />
                                <%# Eval("RevenueName") %> <%# Eval("CategoryName") %> <%# Eval("LocationName") %> <%# Eval("OutStandingLiabilities", "{0:N2}") %>
                            </div>
                        </ItemTemplate>
                        <FooterTemplate><asp:Label ID="lblunpaid" runat="server" /></FooterTemplate>
                    </asp:Repeater>
                </div>
            </ItemTemplate>
        </asp:Repeater>
        <asp:Repeater ID="rptAsstReversalAppFinal" runat="server">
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
    </form>
    <script>
        function ShowPopupGud() { alert(document.getElementById('LblGudMsg').innerText); }
        function ShowPopupBad() { alert(document.getElementById('lblBadMessage').innerText); }
    </script>
</body>
</html>
