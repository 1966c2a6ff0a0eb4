using System.Data;
using System.Data.SqlClient;
using Zaldetor.DataAccess;

namespace ConsolidatedBillingSystem.MyOwnDBUtility
{
    /// <summary>
    /// Runs a command on a new connection built from the connection string given.
    /// </summary>
    public static class StoreProcedureHandler
    {
        /// <summary>The first result set, or an empty table when there is none.</summary>
        public static DataTable SqlSelect(this SqlCommand cmd, string connectionString)
        {
            var dataSet = SqlSelectDataSet(cmd, connectionString);
            return dataSet.Tables.Count > 0 ? dataSet.Tables[0] : new DataTable();
        }

        public static DataSet SqlSelectDataSet(this SqlCommand cmd, string connectionString)
        {
            using (var con = new SqlConnection(connectionString))
            {
                cmd.Connection = con;
                var dataSet = new DataSet();
                new SqlDataAdapter(cmd).Fill(dataSet);
                return dataSet;
            }
        }

        /// <summary>The number of rows affected.</summary>
        public static int ExecuteSqlCommand(this SqlCommand cmd, string connectionString)
        {
            using (var con = new SqlConnection(connectionString))
            {
                cmd.Connection = con;
                con.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        public static string GenerateErrorMessageByErrorId(int errId)
        {
            return new ErrorMessages().GenerateErrorMessageByErrorId(errId);
        }

        private sealed class ErrorMessages : DaBaseClass
        {
        }
    }
}
