<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CMBSLog.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.CMBSLog" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Application log</title></head>
<body>
    <form id="form1" runat="server">
        <div id="myModalGud" runat="server">
            <asp:Label ID="lblHeadInfo" runat="server" Visible="false" />
            <asp:Label ID="LblGudMsg" runat="server" />
        </div>
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Label ID="LblgeturlInstcode" runat="server" Visible="false" />
        <table>
            <asp:Repeater ID="rptpayapayledger" runat="server" OnItemCommand="rptpayapayledger_ItemCommand">
                <ItemTemplate>
                    <tr>
                        <%-- The texts stay out of the view state, which would otherwise carry the whole log back. --%>
                        <asp:PlaceHolder ID="PhLogText" runat="server" EnableViewState="false">
                        <td><%# Eval("Id") %></td>
                        <td><%# Eval("TimeStamp") %></td>
                        <td><%# Eval("Level") %></td>
                        <td><%# Server.HtmlEncode(Convert.ToString(Eval("Message"))) %></td>
                        <td><%# Server.HtmlEncode(Convert.ToString(Eval("Exception"))) %></td>
                        </asp:PlaceHolder>
                        <td><asp:LinkButton ID="lnkDelete" runat="server" CommandName="deleteLog" CommandArgument='<%# Eval("Id") %>' Text="Delete" /></td>
                    </tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
    </form>
    <script>
        function ShowPopupGud() { alert(document.getElementById('LblGudMsg').innerText); }
    </script>
</body>
</html>
