<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RevenueLocSetupModify.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.RevenueLocSetupModify" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Modify revenue rates</title>
    <script>
        function ShowPopupGud() { alert(document.getElementById('LblGudMsg').innerText); }
        function ShowPopupBad() { alert(document.getElementById('lblBadMessage').innerText); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblBadMessage" runat="server" />
        <asp:Label ID="LblGudMsg" runat="server" />
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="LblEditMsg" runat="server" />
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Text="2" Visible="false" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Panel ID="PanelAll" runat="server">
            <asp:Button ID="btnnewloc" runat="server" Text="Add new locations" OnClick="btnnewloc_OnClick" />
            <asp:Panel ID="PanelRevLocSetup" runat="server">
                <asp:Label ID="LblRevname" runat="server" />
                <asp:DropDownList ID="DdlRevName" runat="server" OnSelectedIndexChanged="DdlRevName_SelectedIndexChanged" />
                <asp:PlaceHolder ID="PlaceHodaRevAlias" runat="server">
                    <asp:TextBox ID="TxtAlias" runat="server" />
                </asp:PlaceHolder>
                <asp:DropDownList ID="DdlFreName" runat="server" />
                <asp:DropDownList ID="DdlRevMode" runat="server" />
                <asp:DropDownList ID="DdlCatName" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlCatName_OnSelectedIndexChanged" />
                <asp:DropDownList ID="DdlCatType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlCatType_OnSelectedIndexChanged" />
                <asp:Label ID="LblrevcattypeID" runat="server" Visible="false" />
                <asp:Label ID="LblRevCatIDs" runat="server" Visible="false" />
                <asp:Label ID="LblAppoveStatus" runat="server" Visible="false" />
            </asp:Panel>
            <asp:Panel ID="PanelHideBtns" runat="server">
                <asp:Button ID="BtnSave" runat="server" Text="Save changes" OnClick="BtnSave_OnClick" />
                <asp:Button ID="Btnsavenew" runat="server" Text="Save new locations" OnClick="Btnsavenew_OnClick" />
            </asp:Panel>
            <asp:UpdatePanel ID="UpdatePanel4" runat="server">
                <ContentTemplate>
                    <asp:Panel ID="Paneledition" runat="server">Amounts being modified</asp:Panel>
                    <asp:Panel ID="PanelnewEntries" runat="server">New locations</asp:Panel>
                </ContentTemplate>
            </asp:UpdatePanel>
            <asp:UpdatePanel ID="UpdatePanel9" runat="server">
                <ContentTemplate>
                    <asp:Panel ID="Panel1stGrid" runat="server">
                        <asp:PlaceHolder ID="PlaceHolderGrid" runat="server">
                            <asp:UpdatePanel ID="UpdatePanel7" runat="server">
                                <ContentTemplate>
                                    <asp:Repeater ID="RptRevenueLocation" runat="server" OnItemCommand="RptRevenueLocation_OnItemCommand">
                                        <HeaderTemplate><table><tr><th>Location</th><th>Amount</th><th></th></tr></HeaderTemplate>
                                        <ItemTemplate>
                                            <tr>
                                                <td>
                                                    <asp:Label ID="lblMyId" runat="server" Text='<%# Eval("LocationID") %>' Visible="false" />
                                                    <asp:Label ID="Lblrevlocids" runat="server" Text='<%# Eval("LocationID") %>' Visible="false" />
                                                    <asp:Label ID="lblalisme" runat="server" Text='<%# Eval("Alias") %>' Visible="false" />
                                                    <%# Eval("LocationName") %>
                                                </td>
                                                <td><asp:TextBox ID="txtAmount" runat="server" Text='<%# Eval("Amount") %>' /></td>
                                                <td><asp:Button ID="BtnDeleteRow" runat="server" Text="Delete" CommandName="DeleteRow" CommandArgument='<%# Eval("LocationID") %>' /></td>
                                            </tr>
                                        </ItemTemplate>
                                        <FooterTemplate></table></FooterTemplate>
                                    </asp:Repeater>
                                </ContentTemplate>
                            </asp:UpdatePanel>
                        </asp:PlaceHolder>
                    </asp:Panel>
                </ContentTemplate>
            </asp:UpdatePanel>
            <asp:UpdatePanel ID="UpdatePanel10" runat="server">
                <ContentTemplate>
                    <asp:Panel ID="PanelGridEdits" runat="server">
                        <asp:PlaceHolder ID="PlaceHolderGridEdits" runat="server">
                            <asp:Repeater ID="RptRevLocationEdit" runat="server">
                                <HeaderTemplate><table><tr><th>New location</th><th>Amount</th></tr></HeaderTemplate>
                                <ItemTemplate>
                                    <tr>
                                        <td><asp:Label ID="lblMyId" runat="server" Text='<%# Eval("LocationID") %>' Visible="false" /><%# Eval("LocationName") %></td>
                                        <td><asp:TextBox ID="txtAmount" runat="server" /></td>
                                    </tr>
                                </ItemTemplate>
                                <FooterTemplate></table></FooterTemplate>
                            </asp:Repeater>
                        </asp:PlaceHolder>
                    </asp:Panel>
                </ContentTemplate>
            </asp:UpdatePanel>
        </asp:Panel>
        <asp:Label ID="LblRevID" runat="server" Visible="false" />
        <asp:Label ID="LblCatTyID" runat="server" Visible="false" />
        <asp:Label ID="ModuleIdentity" runat="server" Visible="false" />
        <asp:Label ID="lblRevdespID" runat="server" Visible="false" />
    </form>
</body>
</html>
