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
    }
}
