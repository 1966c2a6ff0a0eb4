<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RegisterAssessment.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.RegisterAssessment" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Register assessment</title>
    <script>
        function ShowPopupGud() { alert(document.getElementById('LblGudMsg').innerText); }
        function ShowPopupBad() { alert(document.getElementById('lblBadMessage').innerText); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="lblBadMessage" runat="server" />
        <asp:Label ID="LblGudMsg" runat="server" />
        <asp:Button ID="BtnTrigger" runat="server" Text="OK" />
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Text="4" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:HiddenField ID="USERIDD" runat="server" />
        <asp:Label ID="LblRevenueID" runat="server" Visible="false" />
        <asp:Label ID="LblEditMsg" runat="server" />
        <asp:Panel ID="PanelSetupPayer" runat="server">
            <asp:Label ID="LblMsg" runat="server" Visible="false" />
            <asp:DropDownList ID="DdlPayer" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlPayer_OnSelectedIndexChanged" />
            <asp:Label ID="LblgaId" runat="server" />
            <asp:Label ID="LblEmail" runat="server" />
            <asp:Label ID="LblPhone" runat="server" />
            <asp:TextBox ID="TxtUtin" runat="server" />
            <asp:Label ID="LlocAdd" runat="server" />
            <asp:TextBox ID="TxbFileNo" runat="server" />
            <asp:Label ID="LblAssYear" runat="server" />
            <asp:Label ID="LblAssCurYrID" runat="server" Visible="false" />
            <asp:Label ID="LblAssCurYr" runat="server" />
        </asp:Panel>
        <asp:Panel ID="PanelOdaSet" runat="server">
            <asp:DropDownList ID="DdlRevName" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlRevName_OnSelectedIndexChanged" />
            <asp:Label ID="LblRevNameInter" runat="server" />
            <asp:Panel ID="PanelCategorySection" runat="server">
                <asp:DropDownList ID="catname" runat="server" AutoPostBack="true" OnSelectedIndexChanged="catname_OnSelectedIndexChanged" />
                <asp:DropDownList ID="catgrpname" runat="server" />
            </asp:Panel>
            <asp:TextBox ID="txtAssdAmt" runat="server" />
            <asp:Button ID="BtnSave" runat="server" Text="Add" OnClick="BtnSave_OnClick" />
            <asp:Button ID="BtnAssedAddition" runat="server" Text="Addition" OnClick="BtnAssedAddition_Click" />
        </asp:Panel>
        <asp:PlaceHolder ID="PlcHodacatonly" runat="server" />
        <asp:PlaceHolder ID="PlaceHodaHeading" runat="server" />
        <asp:PlaceHolder ID="PlaceHolderGrid" runat="server">
            <asp:Repeater ID="GridViewPayer" runat="server" OnItemCommand="GridViewPayer_OnItemCommand">
                <ItemTemplate>
                    <asp:Label ID="LblRevID" runat="server" Text='<%# Eval("RevenueID") %>' />
                    <asp:Label ID="LblRevNameSelected" runat="server" Text='<%# Eval("RevenueName") %>' />
                    <asp:Label ID="LblcategoryName" runat="server" Text='<%# Eval("CategoryName") %>' />
                    <asp:Label ID="LblcategoryType" runat="server" Text='<%# Eval("CategoryType") %>' />
                    <asp:Label ID="lblAmtInputed" runat="server" Text='<%# Eval("Amount") %>' />
                    <asp:HiddenField ID="hfrefIdentity" runat="server" Value='<%# Eval("refIdentityPk") %>' />
                    <asp:HiddenField ID="HiddenGenPk" runat="server" Value='<%# Eval("pk") %>' />
                    <asp:LinkButton ID="LnkDelete" runat="server" CommandName="DeleteRow" Text="Delete" /><br />
                </ItemTemplate>
            </asp:Repeater>
        </asp:PlaceHolder>
        <asp:Label ID="lblTotalAssAmt" runat="server" />
        <asp:Button ID="Btnbulk" runat="server" Text="Save assessment" OnClick="Btnbulk_OnClick" />
        <asp:Button ID="BtnReturn" runat="server" Text="Return" />
        <asp:HiddenField ID="HiddenField1" runat="server" />
        <asp:Label ID="LblExitRevPayerID" runat="server" Visible="false" />
        <asp:PlaceHolder ID="PlaceHoldaexist" runat="server">
            <asp:Panel ID="PanelExist" runat="server">
                <asp:Label ID="Label4" runat="server" />
                <asp:Label ID="LblTotal" runat="server" />
                <asp:Label ID="LblTotalOutstanding" runat="server" />
                <asp:Label ID="LblTotalBalances" runat="server" />
                <asp:GridView ID="GridViewAssRepos" runat="server" />
            </asp:Panel>
        </asp:PlaceHolder>
    </form>
</body>
</html>
