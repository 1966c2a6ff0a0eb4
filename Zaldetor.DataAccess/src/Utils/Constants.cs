/*
 * Reads named connection strings from the application configuration on every access, and supplies
 * the fixed command timeout used by the data access base class.
 */
using System.Configuration;

namespace Zaldetor.DataAccess.Utils
{
    public class Constants
    {
        public static string Conn
        {
            get
            {
                return ConfigurationManager.ConnectionStrings["ConStr"].ConnectionString;
            }
        }
        public static string ConnService
        {
            get
            {
                return ConfigurationManager.ConnectionStrings["SqlProvider"].ConnectionString;
            }
        }

        public static string CollectionSql
        {
            get
            {
                return ConfigurationManager.ConnectionStrings["SqlCollectionProvider"].ConnectionString;
            }
        }

        public static int ConnTimeOut
        {
            get
            {
                // Seconds, assigned to DbCmd.CommandTimeout in ConfigureConnection.
                return 120;
            }
        }
    }
}
