<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PayerAppSetUp.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.PayerAppSetUp" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Approve payer setups</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Label ID="LblGudMsg" runat="server" />
        <asp:Label ID="lblBadMessage" runat="server" />
        <asp:Button ID="BtnTriggerMsg" runat="server" Text="OK" />
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Text="3" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <table>
            <asp:Repeater ID="rptRevPayerSetUp" runat="server" OnItemDataBound="rptRevPayerSetUp_OnItemDataBound">
                <ItemTemplate>
                    <tr>
                        <td><asp:CheckBox ID="cbSelect" runat="server" /></td>
                        <td><%# Eval("AgentName") %></td>
                        <td><%# Eval("RevLocAddress") %></td>
                        <td><%# Eval("FileNumber") %></td>
                        <td><%# Eval("Action") %></td>
                        <td><asp:TextBox ID="TxtReason" runat="server" /></td>
                        <asp:HiddenField ID="HiddenAgentID" runat="server" Value='<%# Eval("AgentId") %>' />
                        <asp:HiddenField ID="HfEntryType" runat="server" Value='<%# Eval("Action") %>' />
                    </tr>
                    <asp:Repeater ID="rptRevPayerSetUpDetails" runat="server">
                        <ItemTemplate>
                            <tr>
                                <td></td>
                                <td><%# Eval("RevenueName") %></td>
                                <td><%# Eval("Alias") %></td>
                                <td><%# Eval("CategoryName") %></td>
                                <td><%# Eval("CategoryType") %></td>
                                <td><%# Eval("Location") %></td>
                                <td><%# Eval("Quantity") %></td>
                                <td><%# Eval("Amount", "{0:N2}") %></td>
                                <td><%# Eval("UnpaidLiabilities", "{0:N2}") %></td>
                                <td><%# Eval("TaxYear") %></td>
                                <td><%# Eval("Createdby") %></td>
                            </tr>
                        </ItemTemplate>
                    </asp:Repeater>
                </ItemTemplate>
            </asp:Repeater>
        </table>
        <asp:Button ID="Btnapprd" runat="server" Text="Approve" OnClick="Btnapprd_OnClick" />
        <asp:Button ID="Btndisapprd" runat="server" Text="Disapprove" OnClick="Btndisapprd_OnClick" />
    </form>
    <script>
        function ShowPopupGud() { alert(document.getElementById('LblGudMsg').innerText); }
        function ShowPopupBad() { alert(document.getElementById('lblBadMessage').innerText); }
    </script>
</body>
</html>
