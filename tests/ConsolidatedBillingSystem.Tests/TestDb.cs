using System.Data;
using System.Data.SqlClient;
using Zaldetor.DataAccess.Utils;

namespace ConsolidatedBillingSystem.Tests
{
    /// <summary>
    /// Puts a test's preconditions into the application's database, and reads what a job left there,
    /// through the same connection string as the application (SqlClient, the SQL Server stand-in, MariaDB).
    /// </summary>
    public static class TestDb
    {
        public static int Execute(string sql, params (string Name, object Value)[] parameters)
        {
            using (var con = new SqlConnection(Constants.Conn))
            using (var cmd = Command(con, sql, parameters))
            {
                con.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        public static object Scalar(string sql, params (string Name, object Value)[] parameters)
        {
            using (var con = new SqlConnection(Constants.Conn))
            using (var cmd = Command(con, sql, parameters))
            {
                con.Open();
                return cmd.ExecuteScalar();
            }
        }

        public static DataTable Select(string sql, params (string Name, object Value)[] parameters)
        {
            using (var con = new SqlConnection(Constants.Conn))
            using (var cmd = Command(con, sql, parameters))
            {
                var table = new DataTable();
                new SqlDataAdapter(cmd).Fill(table);
                return table;
            }
        }

        private static SqlCommand Command(SqlConnection con, string sql, (string Name, object Value)[] parameters)
        {
            var cmd = new SqlCommand(sql, con);
            foreach (var (name, value) in parameters)
            {
                cmd.Parameters.AddWithValue(name, value ?? System.DBNull.Value);
            }
            return cmd;
        }

        /// <summary>
        /// A user of the Demo State (InstitutionCode 1) whose password is stored as sign-in checks it (Base64 of
        /// SHA-512 of salt + password); its EnabledDate (the password's age) is passwordAgeDays old. Returns its UserID.
        /// </summary>
        public static int AddUser(string userName, string password, int userLevelId = 6, int minId = 1, int passwordAgeDays = 0,
            bool activated = true, bool enabled = true, bool approved = true)
        {
            var salt = System.Guid.NewGuid().ToString("N").Substring(0, 10);
            string hash;
            using (var sha = System.Security.Cryptography.SHA512.Create())
            {
                hash = System.Convert.ToBase64String(sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(salt + password)));
            }
            Execute(@"INSERT INTO UsersInformation (UserName, Password, VCode, FirstName, LastName, OtherNames, Email, MinID, MinName,
                    StateName, InstitutionCode, UserLevelID, ActivationCode, IsEnabled, IsAccountActivated, EnabledDate, MaxAppConstant,
                    IsApproved, MaxApprovedCount, CreatedBy, CreatedByID)
                SELECT @UserName, @Password, @VCode, 'Test', 'User', '', @UserName, m.MinID, m.MinName, 'Demo State', 1, @UserLevelID,
                    @ActivationCode, @IsEnabled, @IsAccountActivated, @EnabledDate, 1, @IsApproved, 1, 'admin', 1
                FROM Ministry m WHERE m.MinID = @MinID",
                ("@UserName", userName), ("@Password", hash), ("@VCode", salt), ("@UserLevelID", userLevelId),
                ("@ActivationCode", System.Guid.NewGuid().ToString()), ("@IsEnabled", enabled), ("@IsAccountActivated", activated),
                ("@EnabledDate", System.DateTime.Now.AddDays(-passwordAgeDays)), ("@IsApproved", approved), ("@MinID", minId));
            return System.Convert.ToInt32(Scalar("SELECT UserID FROM UsersInformation WHERE UserName = @UserName", ("@UserName", userName)));
        }

        /// <summary>A ministry of a test state (board: HarmonizedStatus, the state's board). Returns its MinID.</summary>
        public static long AddMinistry(int institutionCode, string name, string code, bool board)
        {
            return System.Convert.ToInt64(Scalar(
                @"INSERT INTO Ministry (MinName, MinistryCode, InstitutionCode, HarmonizedStatus, QuantityBase, NonAssBaseSetUp, AssessmentTypeId)
                  VALUES (@n, @c, @i, @b, 1, 1, 1); SELECT LAST_INSERT_ID();",
                ("@n", name), ("@c", code), ("@i", institutionCode), ("@b", board)));
        }

        /// <summary>
        /// A user of a test state's ministry at the level (2 Harmonized Admin, a board level; 3 Agency Admin; 5 Approver)
        /// with the administrator's password (Admin@123). Returns its user name.
        /// </summary>
        public static string AddStateUser(int institutionCode, string stateName, long minId, int level)
        {
            var name = "user" + System.Guid.NewGuid().ToString("N").Substring(0, 10);
            Execute(
                @"INSERT INTO UsersInformation (UserName, Password, VCode, FirstName, LastName, Email, MinID, StateName, InstitutionCode,
                      UserLevelID, ActivationCode, IsEnabled, IsAccountActivated, AccountActivatedDate, EnabledDate, MaxAppConstant,
                      IsApproved, MaxApprovedCount, ApprovalCount, CreatedBy, CreatedByID)
                  SELECT @n, u.Password, u.VCode, 'Test', 'User', 'test@localhost', @m, @s, @i, @l, UUID(), 1, 1, NOW(), NOW(),
                      1, 1, 1, 1, 'admin', 1
                  FROM UsersInformation u WHERE u.UserID = 1",
                ("@n", name), ("@m", minId), ("@s", stateName), ("@i", institutionCode), ("@l", level));
            return name;
        }
    }
}
