<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CategTypeRevSetup.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.CategTypeRevSetup" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Categories and sub-categories</title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Label ID="LblMsg" runat="server" />
        <asp:Label ID="LblUserName" runat="server" Visible="false" />
        <asp:Label ID="LlbModuleID" runat="server" Text="2" Visible="false" />
        <asp:Label ID="lbl_InstitutionCode" runat="server" Visible="false" />
        <asp:Label ID="LblMinID" runat="server" Visible="false" />
        <asp:Label ID="LblRevID" runat="server" Visible="false" />
        <asp:Label ID="LblSubCatID" runat="server" Visible="false" />
        <asp:Label ID="LblCatID" runat="server" Visible="false" />
        <asp:Label ID="LblsubcatIDEdit" runat="server" Visible="false" />
        <asp:Label ID="LblCategoryIdForEdit" runat="server" Visible="false" />
        <asp:HiddenField ID="HiddenSelRev" runat="server" />
        <asp:Panel ID="PanelRevName" runat="server">
            <asp:DropDownList ID="Ddlcatname" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Ddlcatname_SelectedIndexChanged" />
        </asp:Panel>
        <input type="button" id="BtnaddCat" runat="server" value="Add category" onclick="document.getElementById('BtnTrigger').click();" />
        <asp:Button ID="BtnTrigger" runat="server" Text="Add category" OnClick="BtnTrigger_OnClick" style="display:none" />
        <asp:PlaceHolder ID="PlaceHoldaSubCat" runat="server">
            <asp:Panel ID="PanelShowEdit" runat="server">
                <asp:PlaceHolder ID="PlaceHodaShowEdit" runat="server">
                    Category name <asp:TextBox ID="Txtcatname" runat="server" />
                </asp:PlaceHolder>
            </asp:Panel>
            <asp:PlaceHolder ID="PlaceHodaShowEdit1" runat="server">
                <span id="subheadid" runat="server">Sub-category</span>
                <span id="subhead" runat="server">Edit sub-category</span>
                <asp:TextBox ID="Txtcatgrpedits" runat="server" />
            </asp:PlaceHolder>
            <asp:PlaceHolder ID="PlaceHodaCheckBox" runat="server">
                <asp:CheckBox ID="item_check" runat="server" Text="With sub-categories" AutoPostBack="true" OnCheckedChanged="item_check_OnCheckedChanged" />
            </asp:PlaceHolder>
            <span id="subcatlablID" runat="server">Sub-category name</span>
            <asp:TextBox ID="Txtcatgrp" runat="server" />
            <asp:Button ID="BtnAdd" runat="server" Text="Add sub-category" OnClick="BtnAdd_Click" />
            <asp:Label ID="Lblbusi" runat="server" />
            <asp:PlaceHolder ID="PlaceHodaCatypesetup" runat="server">
                <asp:Repeater ID="RptSubcat" runat="server" OnItemCommand="RptSubcat_OnItemCommand">
                    <ItemTemplate>
                        <div class="queued">
                            <asp:HiddenField ID="HiddenGenPk" runat="server" Value='<%# Eval("pk") %>' />
                            <asp:CheckBox ID="cbSelect" runat="server" />
                            <%# Eval("CategoryGrpName") %>
                            <asp:LinkButton ID="LnkRemove" runat="server" Text="Remove" CommandName="DeleteRow" />
                        </div>
                    </ItemTemplate>
                </asp:Repeater>
                <asp:Button ID="btnDeletetriger" runat="server" Text="Remove ticked" OnClick="btnDeletetriger_OnClick" />
                <asp:Button ID="BtnSavebulk" runat="server" Text="Save category and sub-categories" OnClick="BtnSavebulk_Click" />
                <asp:Button ID="BtnSaveMoreSubCat" runat="server" Text="Save sub-categories" OnClick="BtnSaveMoreSubCat_Click" />
            </asp:PlaceHolder>
            <asp:PlaceHolder ID="PlcHodacatonly" runat="server">
                <asp:Button ID="BtnSaveSingle" runat="server" Text="Save category" OnClick="BtnSaveSingle_OnClick" />
            </asp:PlaceHolder>
            <asp:Button ID="Btnedit" runat="server" Text="Update sub-category" OnClick="Btnedit_Click" />
            <asp:Button ID="BtnUpdateCategory" runat="server" Text="Update category" OnClick="BtnUpdateCategory_Click" />
        </asp:PlaceHolder>
        <asp:Repeater ID="RptRevCatSub" runat="server" OnItemCommand="RptRevCatSub_OnItemCommand">
            <ItemTemplate>
                <div class="category">
                    <asp:Label ID="lblRevID" runat="server" Text='<%# Eval("RevenueID") %>' Visible="false" />
                    <asp:Label ID="lblMyName" runat="server" Text='<%# Eval("RevenueName") %>' />
                    <asp:Label ID="lblSubCat" runat="server" Text='<%# Eval("CategoryName") %>' />
                </div>
            </ItemTemplate>
        </asp:Repeater>
        <asp:Repeater ID="rptRevCatSubUpdate" runat="server" OnItemDataBound="rptRevCatSubUpdate_OnItemDataBound" OnItemCommand="rptRevCatSubUpdate_OnItemCommand">
            <ItemTemplate>
                <div class="categoryedit">
                    <asp:HiddenField ID="HiddenCategoryID" runat="server" Value='<%# Eval("CategoryID") %>' />
                    <span class="categoryname"><%# Eval("CategoryName") %></span>
                    <asp:LinkButton ID="LnkEditCategory" runat="server" Text="Edit" CommandName="EditRow" CommandArgument='<%# Eval("CategoryID") %>' />
                    <asp:LinkButton ID="LnkAddSubCat" runat="server" Text="Add sub-categories" CommandName="AddRow" CommandArgument='<%# Eval("CategoryID") %>' />
                    <asp:Repeater ID="rptRevCatSubUpdateDetails" runat="server" OnItemCommand="rptRevCatSubUpdateDetails_OnItemCommand">
                        <ItemTemplate>
                            <span class="subcategory"><%# Eval("CategoryGrpName") %></span>
                            <asp:LinkButton ID="LnkEditSubCat" runat="server" Text="Edit" CommandName="EditRow" CommandArgument='<%# Eval("CategTypeID") %>' />
                        </ItemTemplate>
                    </asp:Repeater>
                </div>
            </ItemTemplate>
        </asp:Repeater>
        <asp:Label ID="LblGudMsg" runat="server" />
        <asp:Label ID="lblBadMessage" runat="server" />
        <asp:Button ID="BtnTriggerMsg" runat="server" Text="OK" OnClick="BtnTriggerMsg_Click" />
        <script>
            function ShowPopupGud() { alert(document.getElementById('LblGudMsg').textContent); }
            function ShowPopupBad() { alert(document.getElementById('lblBadMessage').textContent); }
        </script>
    </form>
</body>
</html>
