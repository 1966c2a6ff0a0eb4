<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ViewHarmonizedUsers.aspx.cs" Inherits="ConsolidatedBillingSystem.Tiers.ViewHarmonizedUsers" EnableEventValidation="false" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Board users</title></head>
<body>
    <form id="MainForm" runat="server">
    <div id="form1" runat="server">
        <asp:Label ID="lblMessage" runat="server" />
        <asp:Label ID="LblGudMsg" runat="server" />
        <asp:Label ID="Label1" runat="server" />
        <asp:Label ID="Label2" runat="server" />
        <asp:HiddenField ID="HfUserLevelId" runat="server" />
        <asp:HiddenField ID="HfAssessmentTypeId" runat="server" />
        <asp:HiddenField ID="HfSelectedUserLevelId" runat="server" />
        <asp:HiddenField ID="HfAssessmentApprovalCode" runat="server" />
        <asp:HiddenField ID="HiddenField1" runat="server" />
        <fieldset>
            <input type="hidden" id="txtuserid" runat="server" />
            User name (e-mail): <input type="text" id="txtUserNames" runat="server" />
            First name: <input type="text" id="TxtFNames" runat="server" />
            Last name: <input type="text" id="txtEmails" runat="server" />
            Other names: <input type="text" id="TxtOdaNames" runat="server" />
            <asp:PlaceHolder ID="PhUserRole" runat="server">
                User level: <asp:DropDownList ID="DdlUserLevel" runat="server" />
            </asp:PlaceHolder>
            <asp:PlaceHolder ID="editpasshide" runat="server">
                <input type="password" id="Txtpwds" runat="server" />
                <input type="password" id="txtConfirmPasswords" runat="server" />
            </asp:PlaceHolder>
            <input type="button" value="Create user" onclick="createUser()" />
            <input type="button" value="Save changes" onclick="updateUser()" />
        </fieldset>
        <asp:PlaceHolder ID="PhUserList" runat="server">
            <asp:Label ID="LblUserName" runat="server" />
            <asp:Label ID="LlbModuleID" runat="server" Visible="false" />
            <asp:Button ID="Btnapprd" runat="server" Text="Enable" OnClick="Btnapprd_OnClick" />
            <asp:Button ID="Btndisapprd" runat="server" Text="Disable" OnClick="Btndisapprd_OnClick" />
            <asp:Label ID="LblMsg" runat="server" />
            <table>
                <asp:Repeater ID="rptViewUsers" runat="server" OnItemCommand="rptViewUsers_OnItemCommand">
                    <ItemTemplate>
                        <tr>
                            <td><asp:CheckBox ID="cbSelect" runat="server" /><asp:HiddenField ID="HiddenUserID" runat="server" Value='<%# Eval("UserId") %>' /></td>
                            <td><asp:Label ID="lblUserID" runat="server" Text='<%# Eval("UserId") %>' /></td>
                            <td><asp:Label ID="lblUserName" runat="server" Text='<%# Eval("UserName") %>' /><asp:TextBox ID="txtUserName" runat="server" Text='<%# Eval("UserName") %>' Visible="false" /></td>
                            <td><asp:Label ID="lblFirstName" runat="server" Text='<%# Eval("FirstName") %>' /><asp:TextBox ID="txtFirstName" runat="server" Text='<%# Eval("FirstName") %>' Visible="false" /></td>
                            <td><asp:Label ID="lblLastName" runat="server" Text='<%# Eval("LastName") %>' /><asp:TextBox ID="txtLastName" runat="server" Text='<%# Eval("LastName") %>' Visible="false" /></td>
                            <td><asp:Label ID="lblOtherNames" runat="server" Text='<%# Eval("OtherNames") %>' /><asp:TextBox ID="txtOtherNames" runat="server" Text='<%# Eval("OtherNames") %>' Visible="false" /></td>
                            <td><%# Eval("UserLevel") %></td>
                            <td>Enabled: <%# Eval("IsEnabled") %></td>
                            <td>Approved: <%# Eval("IsApproved") %></td>
                            <td>
                                <asp:LinkButton ID="lnkEdit" runat="server" CommandName="edit" Text="Edit" />
                                <asp:LinkButton ID="lnkUpdate" runat="server" CommandName="update" Text="Update" Visible="false" />
                                <asp:LinkButton ID="lnkCancel" runat="server" CommandName="cancel" Text="Cancel" Visible="false" />
                                <asp:LinkButton ID="lnkmanageAccess" runat="server" CommandName="manageAccess" CommandArgument='<%# Eval("UserLevelId") %>' Text="Modules" />
                                <a href="#" onclick="editUser(<%# Eval("UserId") %>); return false;">Edit above</a>
                                <a href="#" onclick="deleteUser(<%# Eval("UserId") %>); return false;">Delete</a>
                            </td>
                        </tr>
                    </ItemTemplate>
                </asp:Repeater>
            </table>
        </asp:PlaceHolder>
        <asp:PlaceHolder ID="PhUserModulesAccess" runat="server">
            <asp:Label ID="Label5" runat="server" Text="User level" />
            <asp:Label ID="Label6" runat="server" />
            <asp:DropDownList ID="DdlExistUserLevel" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DdlExistUserLevel_SelectedIndexChanged" />
            <asp:Button ID="BtnSubmitUserRole" runat="server" Text="Submit" OnClick="Btnupdate_Click" />
            <asp:Label ID="lblCurrentUserName" runat="server" />
            <asp:Label ID="Label7" runat="server" Text="Modules of the level" />
            <asp:Repeater ID="RptUserModules" runat="server">
                <ItemTemplate><div><%# Eval("PanelName") %>: <%# Eval("Description") %></div></ItemTemplate>
            </asp:Repeater>
        </asp:PlaceHolder>
    </div>
    </form>
    <script>
        var pageUrl = '<%= ResolveUrl("~/Tiers/ViewHarmonizedUsers.aspx") %>';
        function pageMethod(name, args) {
            return fetch(pageUrl + '/' + name, { method: 'POST', headers: { 'Content-Type': 'application/json; charset=utf-8' }, body: JSON.stringify(args || {}) })
                .then(function (r) { return r.json(); }).then(function (r) { return r.d; });
        }
        function field(id) { return document.getElementById(id); }
        function userFields() {
            return { UserId: +field('txtuserid').value || null, UserName: field('txtUserNames').value, FirstName: field('TxtFNames').value,
                LastName: field('txtEmails').value, OtherNames: field('TxtOdaNames').value, UserLevelId: +field('DdlUserLevel').value || 0,
                MaxAppConstant: +field('HfAssessmentApprovalCode').value || 0 };
        }
        function loadLevels() {
            pageMethod('BindAgencyUserLevel', { userLevelId: +field('HfUserLevelId').value }).then(function (items) {
                items.forEach(function (i) { field('DdlUserLevel').add(new Option(i.Text, i.Value)); });
            });
        }
        function createUser() { pageMethod('InsertUserData', { cUsersInformation: userFields() }).then(function (r) { alert(r.StatusMessage); location.reload(); }); }
        function editUser(id) {
            pageMethod('FetchUserInfo', { Userid: id }).then(function (u) {
                field('txtuserid').value = u.UserId; field('txtUserNames').value = u.UserName; field('TxtFNames').value = u.FirstName;
                field('txtEmails').value = u.LastName; field('TxtOdaNames').value = u.OtherNames; field('DdlUserLevel').value = u.UserLevelId;
            });
        }
        function updateUser() { pageMethod('UpadtetUserData', { cUsersInformation: userFields() }).then(function () { location.reload(); }); }
        function deleteUser(id) { if (confirm('Delete this user?')) { pageMethod('DeleteUser', { userid: id }).then(function () { location.reload(); }); } }
        function Validate() { return confirm('Disable the selected users?'); }
        function ShowPopupGood() { alert(field('Label2').innerText); }
        loadLevels();
    </script>
</body>
</html>
