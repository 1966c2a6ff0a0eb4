/*
 * Each test drives the running site through SiteClient and sets up or checks its data directly
 * with TestDb. A test creates its own user with a fresh name, then gets a page or signs in, and
 * posts that page's form under a button name with field values. It then checks either the LblMsg
 * text or the path of the page the site ended on. Expiry is set up through passwordAgeDays or by
 * writing EnabledDate, and is checked by reading EnabledDate back. The recovery test reads the
 * mail the site sent from Mailbox.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace ConsolidatedBillingSystem.Tests
{
    /// <summary>
    /// The account pages (~/Change, ~/ResetPass, ~/RecoverPassword, ~/ResetPassword, ~/LockScreen, ~/active and the
    /// pages the others send users to), through the running site. The pages that resolve the state from the host
    /// name are reached as cmbs.ng (the seeded StateUrl).
    /// </summary>
    public class AccountPagesTests
    {
        /// <summary>
        /// Passed to SiteClient for pages that need the state; the href expected in
        /// RecoverPasswordMailsAResetLink carries this same host and port, so both change together.
        /// </summary>
        private const string StateHost = "cmbs.ng:8080";

        private static string NewUserName() => "u" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@localhost";

        /// <summary>
        /// Posts the form under its Btnlogin button with DdlSateName fixed at "1". The tests use it
        /// for both ~/Change and ~/ResetPass, which take the same field names.
        /// </summary>
        private static SitePage ChangePassword(SiteClient site, SitePage page, string oldPassword, string newPassword, string confirm)
        {
            return site.Post(page, "Btnlogin", new Dictionary<string, string>
            {
                ["DdlSateName"] = "1",
                ["txtoldpassword"] = oldPassword,
                ["txtPassword"] = newPassword,
                ["txtveripassword"] = confirm
            });
        }

        /// <summary>
        /// Gives SHA-512 over the UTF-8 bytes, in Base64 (64 bytes become 88 characters), with no
        /// salt mixed in; the salt-less test stores this value in Password.
        /// </summary>
        private static string UnsaltedHash(string password)
        {
            using (var sha = System.Security.Cryptography.SHA512.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(password)));
            }
        }

        /// <summary>
        /// The tests read EnabledDate as the start of the password's age: after any successful
        /// change it must be later than a day ago.
        /// </summary>
        private static DateTime EnabledDate(int userId)
        {
            return Convert.ToDateTime(TestDb.Scalar("SELECT EnabledDate FROM UsersInformation WHERE UserID = @UserID", ("@UserID", userId)));
        }

        [Fact]
        public void ExpiredPasswordIsChangedOnChangeAndItsAgeStartsAgain()
        {
            var user = NewUserName();
            // A password 31 days old counts as expired, so signing in stops at ~/Change rather
            // than ~/StartPage.
            var userId = TestDb.AddUser(user, "Old@1234", passwordAgeDays: 31);
            using (var site = new SiteClient())
            {
                var change = site.SignIn(user, "Old@1234");
                Assert.EndsWith("/Change", change.Url.AbsolutePath);
                Assert.Equal("Sorry your password has expired, please reset your password.", change.Text("LblMsg"));
                Assert.Equal(user, change.Text("txtUsername"));

                var done = ChangePassword(site, change, "Old@1234", "New@1234", "New@1234");
                Assert.StartsWith("Password Reset successfully changed", done.Text("LblMsg"));
            }
            // Checked after the first SiteClient is disposed, against the database rather than the
            // page.
            Assert.True(EnabledDate(userId) > DateTime.Now.AddDays(-1));
            using (var site = new SiteClient())
            {
                Assert.EndsWith("/StartPage", site.SignIn(user, "New@1234").Url.AbsolutePath);
                // After the change, the old password gets the same message as any unknown login.
                Assert.Equal("Unauthorized User, contact the administrator.", site.SignIn(user, "Old@1234").Text("LblMsg"));
            }
        }

        [Fact]
        public void ChangeRefusesAWrongOldPasswordAndAMismatchedConfirmation()
        {
            var user = NewUserName();
            TestDb.AddUser(user, "Old@1234", passwordAgeDays: 40);
            using (var site = new SiteClient())
            {
                var change = site.SignIn(user, "Old@1234");
                // The first post has the right old password but a confirmation that differs, so
                // only the mismatch can cause the refusal. The second post has matching new
                // passwords but a wrong old one.
                Assert.Equal("Password does not match, please cross check",
                    ChangePassword(site, change, "Old@1234", "New@1234", "New@9999").Text("LblMsg"));
                Assert.Equal("Password Reset Unsuccessful, please try again",
                    ChangePassword(site, change, "Wrong@1234", "New@1234", "New@1234").Text("LblMsg"));
                // Still expired: signing in again leads back to ~/Change.
                Assert.EndsWith("/Change", site.SignIn(user, "Old@1234").Url.AbsolutePath);
            }
        }

        [Fact]
        public void UserWithoutSaltIsSentToResetPassAndChangesThePasswordThere()
        {
            var user = NewUserName();
            // The password "x" is replaced at once by the UPDATE below, so it is never used to
            // sign in.
            var userId = TestDb.AddUser(user, "x");
            // A password stored without a salt (VCode NULL): sign-in asks for a new one.
            TestDb.Execute("UPDATE UsersInformation SET VCode = NULL, Password = @Password WHERE UserID = @UserID",
                ("@Password", UnsaltedHash("Old@1234")), ("@UserID", userId));
            using (var site = new SiteClient())
            {
                var reset = site.SignIn(user, "Old@1234");
                Assert.EndsWith("/ResetPass", reset.Url.AbsolutePath);
                Assert.Equal("For security reasons, Please change your password.", reset.Text("LblMsg"));

                Assert.StartsWith("Password Reset successfully changed", ChangePassword(site, reset, "Old@1234", "New@1234", "New@1234").Text("LblMsg"));
                Assert.EndsWith("/StartPage", site.SignIn(user, "New@1234").Url.AbsolutePath);
            }
        }

        [Fact]
        public void RecoverPasswordMailsAResetLink()
        {
            var user = NewUserName();
            TestDb.AddUser(user, "Old@1234");
            // The ActivationCode column is the key the reset link carries, as the href checked
            // below shows.
            var code = Convert.ToString(TestDb.Scalar("SELECT ActivationCode FROM UsersInformation WHERE UserName = @UserName", ("@UserName", user)));
            using (var site = new SiteClient(StateHost))
            {
                var recover = site.Get("RecoverPassword");
                var sent = site.Post(recover, "BtnRecoverPwd", new Dictionary<string, string> { ["Txtrecover"] = user });
                Assert.Equal("Please check your email for a reset password link", sent.Text("LblMsg"));
            }
            // WaitFor looks for a mail containing this To line. Body gives only the body text,
            // which is where the link is looked for.
            var mail = Mailbox.WaitFor("To: " + user);
            Assert.Contains("Subject: Password Recovery", mail);
            Assert.Contains("href='http://cmbs.ng:8080/Tiers/ResetPassword.aspx?ActivationCode=" + code + "'", Mailbox.Body(mail));
        }

        [Fact]
        public void RecoverPasswordChecksTheUserNameAndNeedsTheStateFromTheHost()
        {
            using (var site = new SiteClient(StateHost))
            {
                var recover = site.Get("RecoverPassword");
                Assert.Equal("Please enter your User Name, to recover your password",
                    site.Post(recover, "BtnRecoverPwd", new Dictionary<string, string> { ["Txtrecover"] = "" }).Text("LblMsg"));
                Assert.Equal("User Name does not exist, please check and try again",
                    site.Post(recover, "BtnRecoverPwd", new Dictionary<string, string> { ["Txtrecover"] = NewUserName() }).Text("LblMsg"));
            }
            // The same page reached without the state host ends on ~/AccessDenied.
            using (var site = new SiteClient())
            {
                Assert.EndsWith("/AccessDenied", site.Get("RecoverPassword").Url.AbsolutePath);
            }
        }

        [Fact]
        public void ResetPasswordSetsTheNewPasswordOfTheLinksUser()
        {
            var user = NewUserName();
            var userId = TestDb.AddUser(user, "Old@1234", passwordAgeDays: 45);
            // The same ActivationCode column that activation uses also opens ~/ResetPassword for
            // this user.
            var code = Convert.ToString(TestDb.Scalar("SELECT ActivationCode FROM UsersInformation WHERE UserID = @UserID", ("@UserID", userId)));
            using (var site = new SiteClient(StateHost))
            {
                var reset = site.Get("ResetPassword?ActivationCode=" + code);
                Assert.Equal(user, reset.Text("TxtUsername"));
                var fields = new Dictionary<string, string> { ["txtPassword"] = "Rec@1234", ["txtveripassword"] = "Rec@9999" };
                Assert.Equal("Password does not match, please cross check", site.Post(reset, "BtnRecoverPwd", fields).Text("LblMsg"));
                fields["txtveripassword"] = "Rec@1234";
                Assert.StartsWith("Password successfully changed", site.Post(reset, "BtnRecoverPwd", fields).Text("LblMsg"));

                // A code that no user has sends the visitor to ~/Loginn.
                Assert.EndsWith("/Loginn", site.Get("ResetPassword?ActivationCode=" + Guid.NewGuid()).Url.AbsolutePath);
            }
            // The reset also restarts the age of a password that was 45 days old.
            Assert.True(EnabledDate(userId) > DateTime.Now.AddDays(-1));
            using (var site = new SiteClient())
            {
                Assert.EndsWith("/StartPage", site.SignIn(user, "Rec@1234").Url.AbsolutePath);
            }
        }

        [Fact]
        public void LockScreenUnlocksWithThePasswordAndSendsAnExpiredOneToChange()
        {
            var user = NewUserName();
            var userId = TestDb.AddUser(user, "Lock@1234");
            using (var site = new SiteClient())
            {
                // Signing in first gives the session that ~/LockScreen needs. The last block shows
                // that without it the page goes to ~/AccessDenied.
                site.SignIn(user, "Lock@1234");
                var locked = site.Get("LockScreen");
                Assert.Equal(user, locked.Text("LblUsername"));
                Assert.Equal("Please fill both the UserName and Password field",
                    site.Post(locked, "Btnlogin", new Dictionary<string, string> { ["txtpassword"] = "" }).Text("LblMsg"));
                Assert.Equal("Unauthorized User, contact the administrator.",
                    site.Post(locked, "Btnlogin", new Dictionary<string, string> { ["txtpassword"] = "Wrong@1234" }).Text("LblMsg"));
                Assert.EndsWith("/StartPage", site.Post(locked, "Btnlogin", new Dictionary<string, string> { ["txtpassword"] = "Lock@1234" }).Url.AbsolutePath);

                // Moving EnabledDate 30 days back is already enough for the lock screen to treat
                // the right password as expired.
                TestDb.Execute("UPDATE UsersInformation SET EnabledDate = @Date WHERE UserID = @UserID", ("@Date", DateTime.Now.AddDays(-30)), ("@UserID", userId));
                locked = site.Get("LockScreen");
                var expired = site.Post(locked, "Btnlogin", new Dictionary<string, string> { ["txtpassword"] = "Lock@1234" });
                Assert.EndsWith("/Change", expired.Url.AbsolutePath);
                Assert.Equal("Sorry your password has expired, please reset your password.", expired.Text("LblMsg"));
            }
            using (var site = new SiteClient())
            {
                Assert.EndsWith("/AccessDenied", site.Get("LockScreen").Url.AbsolutePath);
            }
        }

        [Fact]
        public void ActivationSetsTheUsersPasswordOnce()
        {
            var user = NewUserName();
            // A new account's password is "password" until it is activated.
            var userId = TestDb.AddUser(user, "password", activated: false);
            var code = Convert.ToString(TestDb.Scalar("SELECT ActivationCode FROM UsersInformation WHERE UserID = @UserID", ("@UserID", userId)));
            using (var site = new SiteClient(StateHost))
            {
                var activate = site.Get("active?ActivationCode=" + code);
                Assert.Equal(user, activate.Text("TxtUsernames"));
                var done = site.Post(activate, "BtnSave", new Dictionary<string, string> { ["txtPassword"] = "Act@1234", ["txtveripassword"] = "Act@1234" });
                Assert.Equal("Activation successful.", done.Text("LblMsg"));

                // Opening the same link again shows this message instead of the form. An unknown
                // code goes to ~/Loginn, as on ~/ResetPassword.
                Assert.Equal("Account activated previously.", site.Get("active?ActivationCode=" + code).Text("LblMsg"));
                Assert.EndsWith("/Loginn", site.Get("active?ActivationCode=" + Guid.NewGuid()).Url.AbsolutePath);

                // Signs in through the ~/Loginn form itself rather than the SignIn helper, using
                // the password set during activation.
                var login = site.Get("Loginn");
                var start = site.Post(login, "Btnlogin", new Dictionary<string, string> { ["txtUsername"] = user, ["txtpassword"] = "Act@1234" });
                Assert.EndsWith("/StartPage", start.Url.AbsolutePath);
            }
            // Scalar gives a boxed value, so this compares the object to true.
            Assert.Equal(true, TestDb.Scalar("SELECT IsAccountActivated FROM UsersInformation WHERE UserID = @UserID", ("@UserID", userId)));
        }

        [Fact]
        public void PagesOthersSendUsersToAreShown()
        {
            using (var site = new SiteClient())
            {
                Assert.Contains("You have no access to this page.", site.Get("AccessDenied").Html);
                Assert.Contains("You are not authorized to use this page.", site.Get("UnAuthorized").Html);
                Assert.Contains("An error occurred", site.Get("Issues").Html);
                // Only the status is checked for this page, not its text.
                Assert.Equal(200, site.Get("Boss/Button_Roll.aspx").Status);
                // A page reached without a session sends the user to ~/AccessDenied.
                Assert.EndsWith("/AccessDenied", site.Get("Change").Url.AbsolutePath);
            }
        }
    }
}
