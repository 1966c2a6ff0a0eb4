<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RevenuePayerSetupCleanUp.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.RevenuePayerSetupCleanUp" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Payer setup clean-up</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Label ID="LblGudMsg" runat="server" />
        <asp:Label ID="lblBadMessage" runat="server" />
        <asp:Button ID="BtnTrigger" runat="server" Text="OK" OnClick="BtnTrigger_OnClick" />
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Text="3" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:Label ID="LblAssCurYrID" runat="server" Visible="false" />
        <asp:Label ID="LblAssCurYr" runat="server" Visible="false" />
        <asp:Label ID="LblPayerSetupApprovalCode" runat="server" Visible="false" />
        <asp:HiddenField ID="HfAssYr" runat="server" />
        <asp:HiddenField ID="HfAssYrID" runat="server" />
        <asp:HiddenField ID="HfAgentExistUtin" runat="server" />
        <asp:Panel ID="PanelRecordView" runat="server">
            <asp:DropDownList ID="ddlMinId" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlMinId_SelectedIndexChanged" />
            <asp:DropDownList ID="DdlPayer" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlPayer_SelectedIndexChanged" />
            <asp:Label ID="Label2" runat="server" Text="Year" />
            <asp:DropDownList ID="ddlyear" runat="server" />
            <asp:Label ID="Label3" runat="server" Text="Month" />
            <asp:DropDownList ID="ddlmonth" runat="server" />
            <asp:Label ID="ChosenAgentUtin" runat="server" />
            <table>
                <asp:Repeater ID="rtpAssedPayerExist" runat="server" OnItemCommand="rtpAssedPayerExist_ItemCommand">
                    <ItemTemplate>
                        <tr>
                            <td><%# Eval("AgentName") %></td>
                            <td><%# Eval("AgentUTIN") %></td>
                            <td><%# Eval("MinName") %></td>
                            <td><%# Eval("RevenueName") %></td>
                            <td><%# Eval("CategoryName") %></td>
                            <td><%# Eval("CategoryType") %></td>
                            <td><%# Eval("Location") %></td>
                            <td><%# Eval("Amount", "{0:N2}") %></td>
                            <td><%# Eval("UnpaidLiabilities", "{0:N2}") %></td>
                            <td><%# Eval("TaxYear") %></td>
                            <td><asp:LinkButton ID="lnkDelete" runat="server" Text="Delete" CommandName="DeleteRow" CommandArgument='<%# Eval("RevPayerID") %>' /></td>
                        </tr>
                    </ItemTemplate>
                </asp:Repeater>
            </table>
        </asp:Panel>
    </form>
    <script>
        function ShowPopupGud() { alert(document.getElementById('LblGudMsg').innerText); }
        function ShowPopupBad() { alert(document.getElementById('lblBadMessage').innerText); }
    </script>
</body>
</html>
