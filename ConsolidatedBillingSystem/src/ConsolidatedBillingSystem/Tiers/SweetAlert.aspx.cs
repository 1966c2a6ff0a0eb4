/*
 * Two script-callable page methods read dbo.UsersInformation for the fixed utin value, and the
 * page does nothing on load. FetchAllUserInfo copies four name columns into a UsersInformation
 * object and logs and swallows any error. FetchUserInfos returns the matching rows as a DataTable
 * and lets exceptions reach the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Services;
using Zaldetor.Core.Entity;
using Newtonsoft.Json;
using System.Configuration;
using Serilog;
using Serilog.Core;
using Serilog.Events;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class SweetAlert : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// WebMethod and ScriptMethod make this static method callable from client script, with the
        /// returned object serialized for the response.
        /// </summary>
        [WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public static UsersInformation FetchAllUserInfo()
        {
            var objUserInfors = new UsersInformation();
            try
            {
                var con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);

                // The id is sent as the string "7" through the @UserID parameter rather than being
                // concatenated into the SQL.
                int utin = 7;

                con.Open();

                string selectquery = @"SELECT * FROM dbo.UsersInformation WHERE UsersInformation.UserID = @UserID";
                SqlCommand cmd = new SqlCommand(selectquery, con);
                cmd.Parameters.AddWithValue("@UserID", utin.ToString());
                SqlDataReader rdr = cmd.ExecuteReader();
                // Only the first row is read; when nothing matches, HasRows is false and the
                // object is returned with its properties unset.
                rdr.Read();
                if (rdr.HasRows)
                {
                    objUserInfors.UserName = rdr["UserName"].ToString();
                    objUserInfors.FirstName = rdr["FirstName"].ToString();
                    objUserInfors.LastName = rdr["LastName"].ToString();
                    objUserInfors.OtherNames = rdr["OtherNames"].ToString();
                }

                rdr.Close();
                // Close connection
                con.Close();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);

                var logger = new LoggerConfiguration()
                    .WriteTo.MSSqlServer(Zaldetor.DataAccess.Utils.Constants.Conn, "Logs", LogEventLevel.Verbose, 50, schemaName: "dbo")
                    .CreateLogger();
                // After a failure the object is still returned, holding whatever fields were
                // filled before the error.
                logger.Fatal("Method:FetchUserInfo, Page: ViewUsers - thrown an error - " + ex.Message);
            }

            return objUserInfors;
        }

        [WebMethod]
        [System.Web.Script.Services.ScriptMethod]
        public static DataTable FetchUserInfos()
        {
            int utin = 7;
            var con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
              string sqlquery = @"SELECT * FROM dbo.UsersInformation WHERE UsersInformation.UserID = @UserID";
            SqlCommand cmd = new SqlCommand(sqlquery, con);
            cmd.Parameters.AddWithValue("@UserID", utin.ToString());
            con.Open();
            SqlDataReader rdr = cmd.ExecuteReader();
            DataTable dt = new DataTable("UsersInformation");
            // DataTable.Load reads every matching row, not only the first, into the table named
            // UsersInformation.
            dt.Load(rdr);
            con.Close();
            return dt;
        }

    }
}
