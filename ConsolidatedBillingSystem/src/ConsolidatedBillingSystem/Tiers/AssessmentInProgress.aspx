<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="AssessmentInProgress.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.AssessmentInProgress" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Payers disabled for assessment</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Text="3" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:PlaceHolder ID="PlaceHarmTacYear" runat="server">
            <asp:DropDownList ID="DdlTaxYear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlTaxYear_OnSelectedIndexChanged" />
        </asp:PlaceHolder>
        <asp:PlaceHolder ID="PlaceHarmForMins" runat="server">
            <asp:DropDownList ID="DdlHarministry" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlHarministry_OnSelectedIndexChanged" />
        </asp:PlaceHolder>
        <table>
            <asp:Repeater ID="rptpayapayledger" runat="server">
                <ItemTemplate>
                    <tr>
                        <td><%# Eval("AgentName") %></td>
                        <td><%# Eval("AgentUTIN") %></td>
                        <td><%# Eval("MinName") %></td>
                        <td><%# Eval("SetupCount") %></td>
                        <td><%# Eval("Total_Liabilities", "{0:N2}") %></td>
                        <td><%# Eval("ReversalComment") %></td>
                        <td><%# Eval("DisabledBy") %></td>
                        <td><%# Eval("DateDisabled") %></td>
                    </tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
    </form>
</body>
</html>
