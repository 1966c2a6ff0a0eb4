using System.Data;
using System.Data.SqlClient;
using Zaldetor.DataAccess.Utils;

namespace ConsolidatedBillingSystem.MyOwnDBUtility
{
    /// <summary>
    /// One shared connection over "ConStr" for the pages that open, use and close it themselves.
    /// </summary>
    public static class DbConnection
    {
        public static readonly SqlConnection Con = new SqlConnection(Constants.Conn);

        /// <summary>Closes the connection if it is open.</summary>
        public static void CheckConnection()
        {
            if (Con.State != ConnectionState.Closed)
            {
                Con.Close();
            }
        }

        /// <summary>Opens the connection if it is closed.</summary>
        public static void OpenConnection()
        {
            if (Con.State == ConnectionState.Closed)
            {
                Con.Open();
            }
        }

        /// <summary>Whether the user belongs to the institution; the connection must be open.</summary>
        public static bool IsUserOfInstitution(int userId, int institutionCode)
        {
            var check = new SqlCommand("SELECT COUNT(*) FROM dbo.UsersInformation WHERE UserID = @UserID AND InstitutionCode = @InstitutionCode", Con);
            check.Parameters.AddWithValue("@UserID", userId);
            check.Parameters.AddWithValue("@InstitutionCode", institutionCode);
            return System.Convert.ToInt32(check.ExecuteScalar()) > 0;
        }
    }
}
