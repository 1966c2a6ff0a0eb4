<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CleanDuplicate.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.CleanDuplicate" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Clean duplicate assessments</title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Label ID="LblGudMsg" runat="server" />
        <asp:Label ID="lblBadMessage" runat="server" />
        <asp:Label ID="Lblbusi" runat="server" />
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Text="3" Visible="false" />
        <asp:DropDownList ID="DdlMin" runat="server" />
        <asp:TextBox ID="txtPayerUtin" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
        <table>
            <asp:Repeater ID="rptCleanDuplicate" runat="server" OnItemCommand="rptCleanDuplicate_ItemCommand">
                <ItemTemplate>
                    <tr>
                        <td><%# Eval("AgentName") %></td>
                        <td><%# Eval("AssReposRefNo") %></td>
                        <td><asp:Label ID="lblRevenueRefNo" runat="server" Text='<%# Eval("RevenueRefNo") %>' /></td>
                        <td><%# Eval("RevenueName") %></td>
                        <td><%# Eval("CategoryName") %></td>
                        <td><%# Eval("TaxYear") %></td>
                        <td><%# Eval("Amount", "{0:N2}") %></td>
                        <td><%# Eval("UnpaidLiabilities", "{0:N2}") %></td>
                        <td><%# Eval("Total_Liabilities", "{0:N2}") %></td>
                        <td><asp:LinkButton ID="lnkDelete" runat="server" Text="Disable" CommandName="DeleteRow" CommandArgument='<%# Eval("DebtID") %>' /></td>
                    </tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
    </form>
</body>
</html>
