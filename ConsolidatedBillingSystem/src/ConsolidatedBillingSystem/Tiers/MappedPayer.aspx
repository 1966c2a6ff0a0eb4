<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="MappedPayer.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.MappedPayer" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Map payers</title></head>
<body>
    <form id="formPage" runat="server">
        <div id="form1" runat="server">
            <asp:ScriptManager ID="ScriptManager1" runat="server" />
            <asp:Label ID="LblMsg" runat="server" />
            <asp:Label ID="LblGudMsg" runat="server" />
            <asp:Label ID="lblBadMessage" runat="server" />
            <asp:Button ID="BtnTriggerMsg" runat="server" Text="OK" />
            <asp:Label ID="LblUserName" runat="server" Visible="false" />
            <asp:Label ID="LlbModuleID" runat="server" Text="3" Visible="false" />
            <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
            <asp:Label ID="LblMinID" runat="server" Visible="false" />
            <table>
                <asp:Repeater ID="rptMappedPayer" runat="server">
                    <ItemTemplate>
                        <tr>
                            <td><asp:CheckBox ID="cbSelect" runat="server" /></td>
                            <td><asp:Label ID="Lblagentname" runat="server" Text='<%# Eval("AgentName") %>' /></td>
                            <td><asp:Label ID="Lblagentutin" runat="server" Text='<%# Eval("AgentUTIN") %>' /></td>
                            <td><asp:Label ID="Lbltel" runat="server" Text='<%# Eval("PhoneNO") %>' /></td>
                            <td><asp:Label ID="Lbladdr" runat="server" Text='<%# Eval("PresentAddress") %>' /></td>
                            <asp:HiddenField ID="HiddenAgentID" runat="server" Value='<%# Eval("AgentID") %>' />
                            <asp:HiddenField ID="HiddenlgaId" runat="server" Value='<%# Eval("LgaID") %>' />
                            <asp:HiddenField ID="HiddenEmail" runat="server" Value='<%# Eval("Email") %>' />
                        </tr>
                    </ItemTemplate>
                </asp:Repeater>
            </table>
            <asp:GridView ID="GrdMappedPayer" runat="server" />
            <asp:Button ID="BtnMap" runat="server" Text="Map" OnClick="BtnMap_OnClick" />
            <asp:Label ID="Lblpayaname" runat="server" Visible="false" />
            <asp:Label ID="Lblpayaid" runat="server" Visible="false" />
            <asp:Label ID="Lblpayautin" runat="server" Visible="false" />
            <asp:Label ID="Lblbuscoyid" runat="server" Visible="false" />
            <asp:Label ID="LblgaId" runat="server" Visible="false" />
            <asp:Label ID="LblEmail" runat="server" Visible="false" />
            <asp:Label ID="LblPhone" runat="server" Visible="false" />
            <asp:Label ID="TxtLocAdd" runat="server" Visible="false" />
        </div>
    </form>
    <script>
        function ShowPopupGud() { alert(document.getElementById('LblGudMsg').innerText); }
        function ShowPopupBad() { alert(document.getElementById('lblBadMessage').innerText); }
        function Validate() { return confirm('Map the ticked payers to your agency?'); }
    </script>
</body>
</html>
