// Stand-in for Enterprise Library Data (Microsoft.Practices.EnterpriseLibrary.Data), which NuGet
// does not serve: only the members this project calls, over System.Data.SqlClient.
using System.Data;
using System.Data.Common;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public abstract class Database
    {
        /// <summary>
        /// Enterprise Library's constructor throws on an empty connection string or a null factory.
        /// This stub keeps either one as given, and it fails only when a command or connection is
        /// created.
        /// </summary>
        protected Database(string connectionString, DbProviderFactory factory)
        {
            ConnectionString = connectionString;
            Factory = factory;
        }

        public string ConnectionString { get; }

        protected DbProviderFactory Factory { get; }

        public DbCommand GetStoredProcCommand(string storedProcedureName)
        {
            DbCommand command = Factory.CreateCommand();
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = storedProcedureName;
            return command;
        }

        public DbCommand GetSqlStringCommand(string query)
        {
            DbCommand command = Factory.CreateCommand();
            command.CommandType = CommandType.Text;
            command.CommandText = query;
            return command;
        }

        /// <summary>Asks the server for a stored procedure's parameters and puts them on the command, values DBNull.</summary>
        public void DiscoverParameters(DbCommand command)
        {
            if (command.CommandType != CommandType.StoredProcedure)
            {
                return;
            }
            using (DbConnection connection = OpenConnection())
            using (DbCommand discovery = GetStoredProcCommand(command.CommandText))
            {
                discovery.Connection = connection;
                DeriveParameters(discovery);
                command.Parameters.Clear();
                foreach (DbParameter parameter in discovery.Parameters)
                {
                    parameter.Value = System.DBNull.Value;
                    command.Parameters.Add(((System.ICloneable)parameter).Clone());
                }
            }
        }

        protected abstract void DeriveParameters(DbCommand discoveryCommand);

        public int ExecuteNonQuery(DbCommand command)
        {
            using (DbConnection connection = OpenConnection())
            {
                command.Connection = connection;
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>The connection closes when the reader is closed.</summary>
        public IDataReader ExecuteReader(DbCommand command)
        {
            DbConnection connection = OpenConnection();
            try
            {
                command.Connection = connection;
                return command.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                connection.Close();
                throw;
            }
        }

        public DataSet ExecuteDataSet(DbCommand command)
        {
            using (DbConnection connection = OpenConnection())
            {
                command.Connection = connection;
                DbDataAdapter adapter = Factory.CreateDataAdapter();
                adapter.SelectCommand = command;
                DataSet dataSet = new DataSet();
                adapter.Fill(dataSet);
                return dataSet;
            }
        }

        private DbConnection OpenConnection()
        {
            DbConnection connection = Factory.CreateConnection();
            connection.ConnectionString = ConnectionString;
            connection.Open();
            return connection;
        }
    }
}
