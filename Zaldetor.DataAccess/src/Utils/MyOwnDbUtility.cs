/*
 * Static helpers that run a caller-built SqlCommand against the ConStr connection string, the same
 * entry that Constants.Conn reads. Each call creates its own connection, attaches it to the
 * command and disposes it when the using block ends, so no connection is kept between calls.
 * SqlSelect and ExecuteSqlCommand delegate to the DataSet and row-count versions.
 */
using System.Data.SqlClient;
using System.Data;
using System.Configuration;

namespace Zaldetor.DataAccess.Utils
{
    public class MyOwnDbUtility
    {
        public static class DbUtils
        {
            public static DataTable SqlSelect(SqlCommand cmdSqlQuery)
            {
                // Requires at least one result set; any further result sets are dropped.
                return SqlSelectDataSet(cmdSqlQuery).Tables[0];
            }
            public static void ExecuteSqlCommand(SqlCommand commandToExecute)
            {
                ExecuteSqlCommandWitReturn(commandToExecute);
            }
            /// <summary>
            /// Like SqlSelect, with every result set.
            /// </summary>
            public static DataSet SqlSelectDataSet(SqlCommand cmdSqlQuery)
            {
                using (SqlConnection sqlCon = new SqlConnection(ConfigurationManager.ConnectionStrings["ConStr"].ConnectionString))
                {
                    cmdSqlQuery.Connection = sqlCon;
                    DataSet dataSet = new DataSet();
                    // The adapter runs the command and adds one DataTable per result set to
                    // dataSet.
                    SqlDataAdapter objAdapter = new SqlDataAdapter(cmdSqlQuery);
                    sqlCon.Open();
                    objAdapter.Fill(dataSet);
                    sqlCon.Close();
                    return dataSet;
                }
            }
            /// <summary>
            /// Like ExecuteSqlCommand, returning the number of rows affected.
            /// </summary>
            public static int ExecuteSqlCommandWitReturn(SqlCommand commandToExecute)
            {
                using (SqlConnection sqlCon = new SqlConnection(ConfigurationManager.ConnectionStrings["ConStr"].ConnectionString))
                {
                    commandToExecute.Connection = sqlCon;
                    sqlCon.Open();
                    // ExecuteSqlCommand calls this method and discards the count.
                    int rowsAffected = commandToExecute.ExecuteNonQuery();
                    sqlCon.Close();
                    return rowsAffected;
                }
            }

        }


    }

}
