/*
 * Drives the user administration pages through SiteClient. TestDb seeds users and module rows, and
 * the results are checked in both the returned HTML and the UsersInformation, UserLevelPermission,
 * ApprovalDetails and Logs tables. Each SignedInAgencyAdmin call creates a new level-3
 * administrator of MinID 2 and signs it in. Row and Panels recover repeater name prefixes from the
 * rendered HTML, so a post can name a control such as "rptViewUsers$ctl03$cbSelect". CreateUser
 * and the other page method calls post JSON straight to [WebMethod]s and return the raw response
 * text. Every user name is unique, so reruns against the same database do not collide.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace ConsolidatedBillingSystem.Tests
{
    /// <summary>
    /// User administration (~/ViewUsers, ~/ViewHarmonizedUsers, ViewUsersUpdated, ~/UserProfile, ~/ManageModules,
    /// ~/Manage, ~/AppLogs), through the running site. Agency pages are tried by an agency administrator (level 3) of
    /// the Ministry of Commerce (MinID 2), board pages by a harmonized administrator (level 2) of the board (MinID 1).
    /// </summary>
    public class UserAdministrationTests
    {
        /// <summary>
        /// A Host header under which the site picks the state itself, so the sign-in form has no
        /// state field and its post sends none.
        /// </summary>
        private const string StateHost = "cmbs.ng:8080";

        private static string NewUserName() => "u" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@localhost";

        /// <summary>
        /// Returns a client whose cookies hold the new administrator's session, and the caller
        /// disposes it. The sign-in response is not checked, so a failed sign-in only shows up in a
        /// later assertion.
        /// </summary>
        private static SiteClient SignedInAgencyAdmin(string host = null)
        {
            var admin = NewUserName();
            TestDb.AddUser(admin, "Admin@1234", userLevelId: 3, minId: 2);
            var site = new SiteClient(host);
            // Without a host, SignIn posts the state code "1". With a host, the form is posted
            // without DdlSateName because the page renders none.
            if (host == null)
            {
                site.SignIn(admin, "Admin@1234");
            }
            else
            {
                site.Post(site.Get("Loginn"), "Btnlogin", new Dictionary<string, string> { ["txtUsername"] = admin, ["txtpassword"] = "Admin@1234" });
            }
            return site;
        }

        /// <summary>The repeater row ("rptViewUsers$ctl03$") whose hidden HiddenUserID holds the user.</summary>
        private static string Row(SitePage page, string repeater, int userId)
        {
            // Matches the hidden input named, for example, "rptViewUsers$ctl03$HiddenUserID" whose
            // value is exactly this id. The closing quote keeps id 1 from matching 12. Group 1
            // keeps the trailing "$", so callers append a control name such as "cbSelect" or
            // "lnkEdit".
            var match = Regex.Match(page.Html, "name=\"(" + Regex.Escape(repeater) + "\\$ctl\\d+\\$)HiddenUserID\" value=\"" + userId + "\"");
            Assert.True(match.Success, "no row of user " + userId);
            return match.Groups[1].Value;
        }

        /// <summary>The module ids a ManageModule repeater shows, by row ("rptAvailablePanel$ctl01$" = 3).</summary>
        private static Dictionary<string, int> Panels(SitePage page, string repeater, string label)
        {
            // Each label's client id has the form repeater_ctlNN_label_N and its text is a module
            // id. So "rptAvailablePanel_ctl01_lblAvailablePanelId_1">3< becomes the key
            // "rptAvailablePanel$ctl01$" with the value 3. ToDictionary throws if a row prefix
            // appears twice.
            return Regex.Matches(page.Html, "id=\"" + repeater + "_(ctl\\d+)_" + label + "_\\d+\">(\\d+)<").Cast<Match>()
                .ToDictionary(m => repeater + "$" + m.Groups[1].Value + "$", m => int.Parse(m.Groups[2].Value));
        }

        private static string CreateUser(SiteClient site, string page, string userName, int level, string firstName = "Ada")
        {
            // The names are spliced into the JSON without escaping, so only plain values fit. The
            // response is returned raw, and tests look for substrings such as "StatusId":1 in it.
            return site.CallPageMethod(page, "InsertUserData", "{\"cUsersInformation\":{\"UserName\":\"" + userName + "\",\"FirstName\":\"" + firstName +
                "\",\"LastName\":\"Obi\",\"OtherNames\":\"\",\"UserLevelId\":" + level + ",\"MaxAppConstant\":1}}");
        }

        private static int UserId(string userName)
        {
            // Only rows that are not deleted count. When no row matches, ExecuteScalar yields null
            // and Convert.ToInt32 turns that into 0.
            return Convert.ToInt32(TestDb.Scalar("SELECT UserID FROM UsersInformation WHERE UserName = @UserName AND IsDeleted = 0", ("@UserName", userName)));
        }

        /// <summary>Deletes, through the page method, a user of another state, who must stay.</summary>
        private static void AssertAnotherStatesUserIsNotDeleted(SiteClient site, string page)
        {
            // The stranger belongs to institution code 2, while the signed-in user belongs to
            // state 1. The page method is called anyway, and the row's IsDeleted flag has to stay
            // false.
            var stranger = UserId(TestDb.AddStateUser(2, "Other State", 1, 6));
            site.CallPageMethod(page, "DeleteUser", "{\"userid\":" + stranger + "}");
            Assert.Equal(false, Column(stranger, "IsDeleted"));
        }

        private static object Column(int userId, string column)
        {
            // The column name is concatenated into the SQL, so only literal names from these tests
            // go there. The value comes back boxed as the provider returns it.
            return TestDb.Scalar("SELECT " + column + " FROM UsersInformation WHERE UserID = @UserID", ("@UserID", userId));
        }

        [Fact]
        public void AgencyAdministratorCreatesUsersThatAreListedAwaitingApproval()
        {
            using (var site = SignedInAgencyAdmin())
            {
                var first = NewUserName();
                var second = NewUserName();
                // The first user is created with an upper-case name, and the duplicate below is
                // sent in lower case. Because the lower-case form is refused and found in the
                // list, the name check ignores case.
                Assert.Contains("\"StatusMessage\":\"User created successfully, awaiting approval.\"", CreateUser(site, "Tiers/ViewUsers.aspx", first.ToUpperInvariant(), 6));
                Assert.Contains("\"StatusId\":1", CreateUser(site, "Tiers/ViewUsers.aspx", second, 5));
                Assert.Contains("User name already exists", CreateUser(site, "Tiers/ViewUsers.aspx", first, 6));

                var list = site.Get("ViewUsers");
                Assert.Contains(first, list.Html);
                Assert.Contains(second, list.Html);
                var id = UserId(first);
                // A user created through the page method starts unapproved and disabled, and takes
                // the creating administrator's ministry (MinID 2).
                Assert.Equal(false, Column(id, "IsApproved"));
                Assert.Equal(false, Column(id, "IsEnabled"));
                Assert.Equal(2, Column(id, "MinID"));
                // For user level 3, the level list offered includes "Officer" with the value 6.
                Assert.Contains("\"Text\":\"Officer\",\"Value\":\"6\"", site.CallPageMethod("Tiers/ViewUsers.aspx", "BindAgencyUserLevel", "{\"userLevelId\":3}"));
            }
        }

        [Fact]
        public void UsersAreEditedInTheListAndThroughThePageMethods()
        {
            var user = NewUserName();
            // The password is never used, since this user does not sign in.
            var id = TestDb.AddUser(user, "x", minId: 2);
            using (var site = SignedInAgencyAdmin())
            {
                var list = site.Get("ViewUsers");
                var row = Row(list, "rptViewUsers", id);
                // A null button with an eventTarget imitates the edit link's postback. The reply
                // renders this row in edit mode with text boxes named after the row prefix.
                var editing = site.Post(list, null, eventTarget: row + "lnkEdit");
                // Posts from the editing page rather than the list, because only that page's
                // fields and view state hold the row in edit mode.
                var saved = site.Post(editing, null, new Dictionary<string, string> { [row + "txtFirstName"] = "Chidi", [row + "txtOtherNames"] = "Emeka" },
                    eventTarget: row + "lnkUpdate");
                Assert.Contains(">Chidi<", saved.Html);
                // OtherNames is not shown in the list, so it is checked in the table.
                Assert.Equal("Emeka", Column(id, "OtherNames"));

                Assert.Contains("\"FirstName\":\"Chidi\"", site.CallPageMethod("Tiers/ViewUsers.aspx", "FetchUserInfo", "{\"Userid\":" + id + "}"));
                // The page method name is used exactly as it stands. The call replaces the first
                // name, last name and level in one request.
                site.CallPageMethod("Tiers/ViewUsers.aspx", "UpadtetUserData", "{\"cUsersInformation\":{\"UserId\":" + id + ",\"UserName\":\"" + user +
                    "\",\"FirstName\":\"Bola\",\"LastName\":\"Ade\",\"OtherNames\":\"\",\"UserLevelId\":5}}");
                Assert.Equal("Ade", Column(id, "LastName"));
                // Assert.Equal compares boxed values here, and these match only when the types
                // agree. So UserLevelID is compared as a long while MinID is compared as an int.
                Assert.Equal(5L, Column(id, "UserLevelID"));

                // The cross-state delete is tried first, while the session is still live, and then
                // this state's own user is deleted.
                AssertAnotherStatesUserIsNotDeleted(site, "Tiers/ViewUsers.aspx");
                site.CallPageMethod("Tiers/ViewUsers.aspx", "DeleteUser", "{\"userid\":" + id + "}");
                Assert.Equal(true, Column(id, "IsDeleted"));
                // A soft-deleted user no longer appears in the list.
                Assert.DoesNotContain(user, site.Get("ViewUsers").Html);
            }
        }

        [Fact]
        public void SelectedUsersAreEnabledAndDisabled()
        {
            // Both users start disabled so the enable step below can be seen.
            var first = TestDb.AddUser(NewUserName(), "x", minId: 2, enabled: false);
            var second = TestDb.AddUser(NewUserName(), "x", minId: 2, enabled: false);
            using (var site = SignedInAgencyAdmin())
            {
                var list = site.Get("ViewUsers");
                // SitePage drops unchecked checkboxes, so this post carries no cbSelect at all.
                Assert.Equal("Please make a valid selection.", site.Post(list, "Btnapprd").Text("LblMsg"));
                // "on" is the value a browser sends for a ticked checkbox.
                var enabled = site.Post(list, "Btnapprd", new Dictionary<string, string>
                {
                    [Row(list, "rptViewUsers", first) + "cbSelect"] = "on",
                    [Row(list, "rptViewUsers", second) + "cbSelect"] = "on"
                });
                Assert.Equal("Record updated successfully.", enabled.Text("LblMsg"));
                Assert.Equal(true, Column(first, "IsEnabled"));
                Assert.Equal(true, Column(second, "IsEnabled"));

                // The list is fetched again so the next post starts from fresh view state, and the
                // row prefixes are found afresh rather than reused.
                list = site.Get("ViewUsers");
                var disabled = site.Post(list, "Btndisapprd", new Dictionary<string, string> { [Row(list, "rptViewUsers", second) + "cbSelect"] = "on" });
                Assert.Equal("Record disabled successfully.", disabled.Text("LblMsg"));
                Assert.Equal(false, Column(second, "IsEnabled"));
                // Only the ticked user is disabled, and the other keeps the change from the first
                // post.
                Assert.Equal(true, Column(first, "IsEnabled"));
            }
        }

        [Fact]
        public void HarmonizedAdministratorCreatesAndEnablesBoardUsers()
        {
            var admin = NewUserName();
            // A level-2 administrator of the board ministry (MinID 1) uses the harmonized pages.
            TestDb.AddUser(admin, "Admin@1234", userLevelId: 2, minId: 1);
            using (var site = new SiteClient())
            {
                site.SignIn(admin, "Admin@1234");
                var user = NewUserName();
                Assert.Contains("\"StatusId\":1", CreateUser(site, "Tiers/ViewHarmonizedUsers.aspx", user, 3));
                var id = UserId(user);
                // The user created on the harmonized page lands in the board ministry (MinID 1),
                // not MinID 2.
                Assert.Equal(1, Column(id, "MinID"));

                var list = site.Get("ViewHarmonizedUsers");
                // The page renders the hidden HfAssessmentApprovalCode with the value 1 for this
                // administrator.
                Assert.Equal("1", list.Match("id=\"HfAssessmentApprovalCode\"[^>]*value=\"(\\d*)\""));
                var enabled = site.Post(list, "Btnapprd", new Dictionary<string, string> { [Row(list, "rptViewUsers", id) + "cbSelect"] = "on" });
                Assert.Equal("Record updated successfully.", enabled.Text("LblMsg"));
                Assert.Equal(true, Column(id, "IsEnabled"));
                AssertAnotherStatesUserIsNotDeleted(site, "Tiers/ViewHarmonizedUsers.aspx");
            }
        }

        [Fact]
        public void ViewUsersUpdatedApprovesTheSelectedUsers()
        {
            var id = TestDb.AddUser(NewUserName(), "x", minId: 2, enabled: false);
            using (var site = SignedInAgencyAdmin())
            {
                // This page is reached by its .aspx path, and it uses the same repeater and button
                // names as ViewUsers.
                var list = site.Get("Tiers/ViewUsersUpdated.aspx");
                Assert.Equal("Please make a valid selection.", site.Post(list, "Btnapprd").Text("LblMsg"));
                var approved = site.Post(list, "Btnapprd", new Dictionary<string, string> { [Row(list, "rptViewUsers", id) + "cbSelect"] = "on" });
                Assert.Equal("Record updated successfully.", approved.Text("LblMsg"));
                Assert.Equal(true, Column(id, "IsEnabled"));
            }
        }

        [Fact]
        public void UserProfileCreatesAnAgencyAdministratorWithModulesAndMailsTheActivationLink()
        {
            var user = NewUserName();
            using (var site = new SiteClient(StateHost))
            {
                // The administrator signs in under the state host, so the form is posted without a
                // state field.
                site.Post(site.Get("Loginn"), "Btnlogin", new Dictionary<string, string> { ["txtUsername"] = "admin", ["txtpassword"] = "Admin@123" });
                var page = site.Get("UserProfile");
                // Each post names the dropdown as __EVENTTARGET, as an automatic postback does.
                // Each one starts from the page the previous post returned, so its view state
                // carries the earlier choices, and after the third the module option checked below
                // appears.
                page = site.Post(page, null, new Dictionary<string, string> { ["DdlInstitu"] = "1" }, "DdlInstitu");
                page = site.Post(page, null, new Dictionary<string, string> { ["DdlMin"] = "2" }, "DdlMin");
                page = site.Post(page, null, new Dictionary<string, string> { ["DdlUserLevel"] = "3" }, "DdlUserLevel");
                Assert.Contains("<option value=\"3\">Payer registration, setup and approval</option>", page.Html);

                var fields = new Dictionary<string, string> { ["txtUserName"] = user, ["TxtFName"] = "Ngozi", ["TxtLastName"] = "Eze", ["TxtOdaName"] = "" };
                // TxtOdaName is left empty, and this page refuses the save with the message
                // exactly as the page spells it.
                Assert.Equal("Please ensure all neccesaries fields are filled", site.Post(page, "BtnSubPayment", fields).Text("LblMsg"));
                fields["TxtOdaName"] = "Ada";
                fields["UserModules"] = "3";
                // UserModules "3" picks the module that the first permission row is checked
                // against below.
                var saved = site.Post(page, "BtnSubPayment", fields);
                Assert.Equal("User created successfully, an activation mail has been sent.", saved.Text("LblGudMsg"));
            }
            // These checks run after the client is disposed. Unlike the ViewUsers page method,
            // this page saves the user already enabled, and grants a single live PanelID 3 row.
            var id = UserId(user);
            Assert.Equal(3L, Column(id, "UserLevelID"));
            Assert.Equal(2, Column(id, "MinID"));
            Assert.Equal(true, Column(id, "IsEnabled"));
            Assert.Equal(3L, TestDb.Scalar("SELECT PanelID FROM UserLevelPermission WHERE UserID = @UserID AND IsDeleted = 0", ("@UserID", id)));
            var mail = Mailbox.WaitFor("To: " + user);
            Assert.Contains("Subject: Account Activation", mail);
            // The activation link carries the state host name the administrator used, followed by
            // the row's ActivationCode.
            Assert.Contains("http://cmbs.ng:8080/Tiers/UserActivation.aspx?ActivationCode=" + Column(id, "ActivationCode"), Mailbox.Body(mail));
        }

        [Fact]
        public void UserProfileRefusesAUserNameTheStateHas()
        {
            using (var site = new SiteClient())
            {
                site.SignIn("admin", "Admin@123");
                var page = site.Get("UserProfile");
                // The user name box is named as the event target, as its change postback would be.
                // The existing name "admin" is refused, and the box comes back empty.
                var checkedName = site.Post(page, null, new Dictionary<string, string> { ["txtUserName"] = "admin" }, "txtUserName");
                Assert.Equal("User name already exists, please use another one.", checkedName.Text("LblMsg"));
                Assert.Equal("", checkedName.Fields["txtUserName"]);
            }
        }

        [Fact]
        public void ModulesAreGrantedAndRevokedForAUser()
        {
            var user = NewUserName();
            var id = TestDb.AddUser(user, "x", userLevelId: 6, minId: 2);
            using (var site = SignedInAgencyAdmin())
            {
                var list = site.Get("ViewUsers");
                // The row's lnkmanageAccess postback leads to ~/ManageModules. The client follows
                // that redirect, so the returned URL is the modules page.
                var manage = site.Post(list, null, eventTarget: Row(list, "rptViewUsers", id) + "lnkmanageAccess");
                Assert.EndsWith("/ManageModules", manage.Url.AbsolutePath);
                Assert.Contains(user, manage.Html);
                var available = Panels(manage, "rptAvailablePanel", "lblAvailablePanelId");
                // A level-6 user of MinID 2 who holds no modules is offered modules 2, 3 and 4.
                Assert.Equal(new[] { 2, 3, 4 }, available.Values.OrderBy(p => p));

                // No chkItemss box is ticked, so the grant is refused.
                Assert.Equal("Please make a valid selection.", site.Post(manage, "btnAddModulePostBack").Text("LblMsg"));
                // Every offered module except 3 is ticked in the available repeater, whose boxes
                // are named "chkItemss".
                var granted = site.Post(manage, "btnAddModulePostBack", available.Where(p => p.Value != 3).ToDictionary(p => p.Key + "chkItemss", p => "on"));
                Assert.Equal("Module assigned successfully.", granted.Text("LblGudMsg"));

                // A plain GET of ManageModules still shows this user, so the chosen user is kept
                // on the server between requests.
                manage = site.Get("ManageModules");
                var current = Panels(manage, "rptCurrentPanel", "lblCurrentPanelId");
                Assert.Equal(new[] { 2, 4 }, current.Values.OrderBy(p => p));
                Assert.Equal(new[] { 3 }, Panels(manage, "rptAvailablePanel", "lblAvailablePanelId").Values);
                // Reset and All Modules still offer only module 3, the one module the user lacks.
                Assert.Equal(new[] { 3 }, Panels(site.Post(manage, "btnResetModulesPostBack_Click"), "rptAvailablePanel", "lblAvailablePanelId").Values);
                Assert.Equal(new[] { 3 }, Panels(site.Post(manage, "btnAllModulesPostBack"), "rptAvailablePanel", "lblAvailablePanelId").Values);

                // Revoking ticks "chkItems" in the current repeater, which is a different box name
                // from the available repeater's "chkItemss".
                var revoked = site.Post(manage, "btnupdateCurrentModulePostBack", new Dictionary<string, string> { [current.Single(p => p.Value == 2).Key + "chkItems"] = "on" });
                Assert.Equal("Module removed successfully.", revoked.Text("LblGudMsg"));
                Assert.Equal(new[] { 4 }, Panels(site.Get("ManageModules"), "rptCurrentPanel", "lblCurrentPanelId").Values);
            }
            // After module 2 is removed, the first live permission row for the user holds PanelID
            // 4.
            Assert.Equal(4L, TestDb.Scalar("SELECT PanelID FROM UserLevelPermission WHERE UserID = @UserID AND IsDeleted = 0", ("@UserID", id)));
        }

        [Fact]
        public void AllModulesAndResetOfferTheBoardAdministratorOnlyTheModulesTheUserLacks()
        {
            var admin = NewUserName();
            TestDb.AddUser(admin, "Admin@1234", userLevelId: 2, minId: 1);
            var id = TestDb.AddUser(NewUserName(), "x", userLevelId: 3, minId: 1);
            // The user already holds modules 2 and 5 before the board administrator opens the
            // page.
            TestDb.Execute("INSERT INTO UserLevelPermission (PanelID, UserLevelID, UserID, InstitutionCode) VALUES (2, 3, @UserID, 1), (5, 3, @UserID, 1)", ("@UserID", id));
            using (var site = new SiteClient())
            {
                site.SignIn(admin, "Admin@1234");
                var list = site.Get("ViewHarmonizedUsers");
                var manage = site.Post(list, null, eventTarget: Row(list, "rptViewUsers", id) + "lnkmanageAccess");
                // The board administrator sees modules 1, 3, 4, 6 and 7, which leaves out the 2
                // and 5 the user holds.
                Assert.Equal(new[] { 1, 3, 4, 6, 7 }, Panels(manage, "rptAvailablePanel", "lblAvailablePanelId").Values.OrderBy(p => p));
                var all = Panels(site.Post(manage, "btnAllModulesPostBack"), "rptAvailablePanel", "lblAvailablePanelId");
                Assert.Equal(new[] { 1, 3, 4, 6, 7 }, all.Values.OrderBy(p => p));
                var reset = Panels(site.Post(manage, "btnResetModulesPostBack_Click"), "rptAvailablePanel", "lblAvailablePanelId");
                Assert.Equal(new[] { 1, 3, 4, 6, 7 }, reset.Values.OrderBy(p => p));
            }
        }

        [Fact]
        public void AModuleTheUserHoldsIsNotGrantedTwice()
        {
            var id = TestDb.AddUser(NewUserName(), "x", userLevelId: 6, minId: 2);
            using (var site = SignedInAgencyAdmin())
            {
                var list = site.Get("ViewUsers");
                var manage = site.Post(list, null, eventTarget: Row(list, "rptViewUsers", id) + "lnkmanageAccess");
                // The key combines the available repeater row showing module 2 with that
                // repeater's checkbox name.
                var module2 = Panels(manage, "rptAvailablePanel", "lblAvailablePanelId").Single(p => p.Value == 2).Key + "chkItemss";
                site.Post(manage, "btnAddModulePostBack", new Dictionary<string, string> { [module2] = "on" });
                // The same form again: the module is held already.
                var again = site.Post(manage, "btnAddModulePostBack", new Dictionary<string, string> { [module2] = "on" });
                // The second post reuses a page whose view state still offers module 2, so only
                // the server's check against the held rows can refuse it.
                Assert.Equal("The module is assigned already.", again.Text("lblBadMessage"));
            }
            // The module is not granted a second time, so there is one live row.
            Assert.Equal(1, TestDb.Scalar("SELECT COUNT(*) FROM UserLevelPermission WHERE UserID = @UserID AND IsDeleted = 0", ("@UserID", id)));
        }

        [Fact]
        public void PendingUsersAreApprovedOrDisapprovedWithAReason()
        {
            using (var site = SignedInAgencyAdmin())
            {
                var approvedUser = NewUserName();
                var refusedUser = NewUserName();
                // Both users are created pending approval, so both appear on ~/Manage.
                CreateUser(site, "Tiers/ViewUsers.aspx", approvedUser, 6);
                CreateUser(site, "Tiers/ViewUsers.aspx", refusedUser, 6);
                int approved = UserId(approvedUser), refused = UserId(refusedUser);

                var pending = site.Get("Manage");
                Assert.Equal("Please make a valid selection.", site.Post(pending, "Btnapprd").Text("LblMsg"));
                var refuse = Row(pending, "rptApproveUsers", refused);
                // A disapproval needs a TxtReason in the same row. Ticking the box alone is
                // refused.
                Assert.Equal("Please add a reason for disapproving respectively",
                    site.Post(pending, "Btndisapprd", new Dictionary<string, string> { [refuse + "cbSelect"] = "on" }).Text("LblMsg"));
                // The disapproval soft-deletes the user and stores the reason in ApprovalDetails
                // with ApprovalStatus 0.
                var disapproved = site.Post(pending, "Btndisapprd", new Dictionary<string, string> { [refuse + "cbSelect"] = "on", [refuse + "TxtReason"] = "Wrong agency" });
                Assert.Equal("User disapproved successfully", disapproved.Text("LblMsg"));
                Assert.Equal(true, Column(refused, "IsDeleted"));
                Assert.Equal("Wrong agency", TestDb.Scalar("SELECT Comments FROM ApprovalDetails WHERE UserID = @UserID AND ApprovalStatus = 0", ("@UserID", refused)));

                // The pending list is fetched again after the disapproval, so the refused user's
                // row is gone from it.
                pending = site.Get("Manage");
                Assert.DoesNotContain(refusedUser, pending.Html);
                var done = site.Post(pending, "Btnapprd", new Dictionary<string, string> { [Row(pending, "rptApproveUsers", approved) + "cbSelect"] = "on" });
                Assert.Equal("User approved successfully", done.Text("LblMsg"));
                Assert.Equal(true, Column(approved, "IsApproved"));
                Assert.DoesNotContain(approvedUser, site.Get("Manage").Html);
                // Approving the user sends a mail with the activation link for its ActivationCode.
                Assert.Contains("UserActivation.aspx?ActivationCode=" + Column(approved, "ActivationCode"), Mailbox.Body(Mailbox.WaitFor("To: " + approvedUser)));
            }
        }

        [Fact]
        public void AUserNeedingTwoApprovalsWaitsForASecondApprover()
        {
            var user = NewUserName();
            var id = TestDb.AddUser(user, "password", minId: 2, activated: false, enabled: false, approved: false);
            // With MaxApprovedCount 2, one approval does not approve the user.
            TestDb.Execute("UPDATE UsersInformation SET MaxApprovedCount = 2 WHERE UserID = @UserID", ("@UserID", id));
            using (var first = SignedInAgencyAdmin())
            {
                var pending = first.Get("Manage");
                var once = first.Post(pending, "Btnapprd", new Dictionary<string, string> { [Row(pending, "rptApproveUsers", id) + "cbSelect"] = "on" });
                Assert.Equal("Approval recorded: 1 of 2 approvals", once.Text("LblMsg"));
                Assert.Equal(false, Column(id, "IsApproved"));
                // After approving once, this approver no longer sees the user as pending.
                Assert.DoesNotContain(user, first.Get("Manage").Html);
            }
            // A second SignedInAgencyAdmin call creates a different administrator, who still sees
            // the user and completes the approval.
            using (var second = SignedInAgencyAdmin())
            {
                var pending = second.Get("Manage");
                var twice = second.Post(pending, "Btnapprd", new Dictionary<string, string> { [Row(pending, "rptApproveUsers", id) + "cbSelect"] = "on" });
                Assert.Equal("User approved successfully", twice.Text("LblMsg"));
                Assert.Equal(true, Column(id, "IsApproved"));
            }
        }

        [Fact]
        public void ANewUserSignsInOnceApprovedActivatedAndEnabled()
        {
            var user = NewUserName();
            // The administrator works under the state host so the mailed link carries that host
            // and the new client can follow it.
            using (var admin = SignedInAgencyAdmin(StateHost))
            {
                CreateUser(admin, "Tiers/ViewUsers.aspx", user, 6);
                var id = UserId(user);
                var pending = admin.Get("Manage");
                admin.Post(pending, "Btnapprd", new Dictionary<string, string> { [Row(pending, "rptApproveUsers", id) + "cbSelect"] = "on" });
                // Group 1 keeps the relative path, so newUser resolves it against the site's base
                // address while its own Host header keeps the state.
                var link = Regex.Match(Mailbox.Body(Mailbox.WaitFor("To: " + user)), "http://cmbs\\.ng:8080/(Tiers/UserActivation\\.aspx\\?ActivationCode=[0-9a-f-]+)").Groups[1].Value;

                using (var newUser = new SiteClient(StateHost))
                {
                    var activate = newUser.Get(link);
                    Assert.Equal("Activation successful.", newUser.Post(activate, "BtnSave",
                        new Dictionary<string, string> { ["txtPassword"] = "Mine@1234", ["txtveripassword"] = "Mine@1234" }).Text("LblMsg"));
                    var fields = new Dictionary<string, string> { ["txtUsername"] = user, ["txtpassword"] = "Mine@1234" };
                    // The password is set and the account activated, but page-method users start
                    // disabled, so sign-in is still refused.
                    Assert.Equal("Account is yet to be enabled, please contact your Agency Administrator.", newUser.Post(newUser.Get("Loginn"), "Btnlogin", fields).Text("LblMsg"));

                    var list = admin.Get("ViewUsers");
                    // Btnapprd on ViewUsers enables the ticked user, after which the same sign-in
                    // fields reach ~/StartPage.
                    admin.Post(list, "Btnapprd", new Dictionary<string, string> { [Row(list, "rptViewUsers", id) + "cbSelect"] = "on" });
                    Assert.EndsWith("/StartPage", newUser.Post(newUser.Get("Loginn"), "Btnlogin", fields).Url.AbsolutePath);
                }
            }
        }

        [Fact]
        public void TheApplicationLogIsShownAndATreatedRowRemoved()
        {
            var message = "Test log " + Guid.NewGuid();
            // The Message value is unique, so this row can be found again by its message.
            TestDb.Execute("INSERT INTO Logs (Message, MessageTemplate, Level, TimeStamp) VALUES (@Message, @Message, 'Error', @TimeStamp)",
                ("@Message", message), ("@TimeStamp", DateTime.Now));
            var logId = Convert.ToInt32(TestDb.Scalar("SELECT Id FROM Logs WHERE Message = @Message", ("@Message", message)));
            using (var site = new SiteClient())
            {
                site.SignIn("admin", "Admin@123");
                var logs = site.Get("AppLogs");
                Assert.Contains(message, logs.Html);
                // The sink's own rows are there too: the sign-in just logged.
                Assert.Contains("Login process successful", logs.Html);

                // The ids are taken from each row's first cell, in page order.
                var ids = Regex.Matches(logs.Html, "<tr>\\s*<td>(\\d+)</td>").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).ToList();
                // The delete link targets come from the __doPostBack calls, whose quotes are
                // encoded as &#39;, in the same page order.
                var buttons = Regex.Matches(logs.Html, "__doPostBack\\(&#39;(rptpayapayledger\\$ctl\\d+\\$lnkDelete)&#39;").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
                // The log's id and its delete link are paired by index, which assumes one delete
                // link per row. If the id is missing, IndexOf gives -1 and the indexer throws.
                var removed = site.Post(logs, null, eventTarget: buttons[ids.IndexOf(logId)]);
                Assert.Equal("Log removed successfully.", removed.Text("LblGudMsg"));
            }
            // The removed log row is deleted from the table, not just hidden from the page.
            Assert.Equal(0, TestDb.Scalar("SELECT COUNT(*) FROM Logs WHERE Id = @Id", ("@Id", logId)));
        }
    }
}
