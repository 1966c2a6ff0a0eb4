<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RevenueRateSetupNew.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.RevenueRateSetupNew" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Revenue rates</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Text="2" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:DropDownList ID="DdlRevName" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlRevName_SelectedIndexChanged" />
        <asp:Button ID="BtnAddNew" runat="server" Text="Add new rate" OnClick="BtnAddNew_Click" />
        <asp:Button ID="Btnreset" runat="server" Text="Reset" OnClick="Btnreset_OnClick" />
        <asp:Repeater ID="rptVwRevDespSetUpApp" runat="server" OnItemDataBound="rptVwRevDespSetUpApp_OnItemDataBound" OnItemCommand="rptVwRevDespSetUpApp_OnItemCommand">
            <ItemTemplate>
                <div class="setup">
                    <asp:HiddenField ID="HiddenRevdespID" runat="server" Value='<%# Eval("RevdespID") %>' />
                    <asp:Label ID="LblrevcattypeID" runat="server" Text='<%# Eval("RevCatTypeID") %>' Visible="false" />
                    <asp:Label ID="LblCatTypeID" runat="server" Text='<%# Eval("CategTypeID") %>' Visible="false" />
                    <asp:Label ID="LblCatgoryIDs" runat="server" Text='<%# Eval("CategoryID") %>' Visible="false" />
                    <span class="alias"><%# Eval("Alias") %></span>
                    <span><%# Eval("CategoryName") %></span>
                    <span><%# Eval("CategoryType") %></span>
                    <span><%# Eval("FrequencyName") %></span>
                    <span><%# Eval("Status") %></span>
                    <asp:Repeater ID="rptVwRevDespSetUpAppDetails" runat="server">
                        <ItemTemplate>
                            <span class="rate"><%# Eval("LocationName") %>: <%# Eval("Amount", "{0:N2}") %></span>
                        </ItemTemplate>
                    </asp:Repeater>
                    <asp:LinkButton ID="LnkEdit" runat="server" Text="Edit" CommandName="EditRow" CommandArgument='<%# Eval("RevdespID") %>' />
                    <asp:LinkButton ID="LnkDelete" runat="server" Text="Delete" CommandName="DeleteRow" CommandArgument='<%# Eval("RevdespID") %>' />
                </div>
            </ItemTemplate>
        </asp:Repeater>
        <asp:Label ID="LblGudMsg" runat="server" />
        <asp:Label ID="lblBadMessage" runat="server" />
        <script>
            function ShowPopupGud() { alert(document.getElementById('LblGudMsg').textContent); }
            function ShowPopupBad() { alert(document.getElementById('lblBadMessage').textContent); }
        </script>
    </form>
</body>
</html>
