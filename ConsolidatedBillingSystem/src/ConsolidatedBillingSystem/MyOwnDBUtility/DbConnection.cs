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
    }
}
