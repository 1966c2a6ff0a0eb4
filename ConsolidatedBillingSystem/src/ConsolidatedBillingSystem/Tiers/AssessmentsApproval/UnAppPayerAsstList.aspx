<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="UnAppPayerAsstList.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.AssessmentsApproval.UnAppPayerAsstList" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Unapproved assessments</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblUserName" runat="server" />
        <asp:Label ID="LlbModuleID" runat="server" Text="4" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Repeater ID="rptAssPayerApp" runat="server" OnItemDataBound="rptAssPayerApp_OnItemDataBound">
            <ItemTemplate>
                <div>
                    <asp:HiddenField ID="HiddenAssReposID" runat="server" Value='<%# Eval("AssReposId") %>' />
                    <%# Eval("AssReposRefNo") %> <%# Eval("AgentName") %> <%# Eval("Year") %> <%# Eval("Total", "{0:N2}") %>
                    <asp:Repeater ID="rptAprvpayerAssDetails" runat="server">
                        <ItemTemplate>
                            <div><%# Eval("RevenueRefNo") %> <%# Eval("RevenueName") %> <%# Eval("CategoryName") %> <%# Eval("LocationName") %> <%# Eval("OutStandingLiabilities", "{0:N2}") %></div>
                        </ItemTemplate>
                        <FooterTemplate><asp:Label ID="lblunpaid" runat="server" /></FooterTemplate>
                    </asp:Repeater>
                </div>
            </ItemTemplate>
        </asp:Repeater>
        <asp:Repeater ID="rptAprvpayerAssDetailsFinal" runat="server" />
    </form>
</body>
</html>
