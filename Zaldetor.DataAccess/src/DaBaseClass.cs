/*
 * Base for data access classes that keep one SqlDatabase, one command and one reader as shared
 * state and move values between them and business objects. The Set and Get helpers all work on
 * DbCmd, so a ConfigureConnection overload has to run first. That overload builds the command and,
 * for stored procedures, loads its parameter list from the server. Inputs are then filled by
 * parameter name, and the standard @Return, @ErrID, @ErrMsg and @SuccessMsg outputs are reset
 * before and copied back after. Rows in Reader are converted column by column into typed values.
 */
using Zaldetor.Core.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Microsoft.Practices.EnterpriseLibrary.Data.Sql;
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;


namespace Zaldetor.DataAccess
{
    public abstract class DaBaseClass
    {
        #region Declarations
        /// <summary>
        /// Created anew by each ConfigureConnection call, replacing any earlier instance.
        /// </summary>
        public SqlDatabase Db;
        /// <summary>
        /// Every parameter helper reads or writes this command; the output-parameter helpers do
        /// nothing while it is null.
        /// </summary>
        public DbCommand DbCmd;
        /// <summary>
        /// Never assigned in this class; GetSqlParameterValue reads the current row from whatever
        /// reader a subclass stores here, and returns default values while it is null.
        /// </summary>
        public IDataReader Reader;
        /// <summary>
        /// Scratch slot shared by the SetSqlParameterValue overloads; it holds the last parameter
        /// they looked up.
        /// </summary>
        DbParameter _dbParm;
        #endregion

        #region Generic Methods
        /// <summary>
        /// Single Method that Deals with Set OutputParameters
        /// </summary>
        public void SetOutParameterValues(Zaldetor.Core.Common.BaseClass baseClass)
        {
            #region Scope of Variables
            const string RETURN = "@Return";
            const string ERRORID = "@ErrID";
            const string ERRORMESSAGE = "@ErrMsg";
            const string SUCCESSMESSAGE = "@SuccessMsg";
            #endregion


            // Each of the four standard output parameters is cleared only if the command declares
            // it, so procedures with fewer outputs still work; baseClass is only checked for null
            // here.
            if (DbCmd != null && baseClass != null)
            {
                if (DbCmd.Parameters.Contains(RETURN))
                {
                    DbCmd.Parameters[RETURN].Value = DBNull.Value;
                }

                if (DbCmd.Parameters.Contains(ERRORID))
                {
                    DbCmd.Parameters[ERRORID].Value = DBNull.Value;
                }

                if (DbCmd.Parameters.Contains(ERRORMESSAGE))
                {
                    DbCmd.Parameters[ERRORMESSAGE].Value = DBNull.Value;// Default Value
                }

                if (DbCmd.Parameters.Contains(SUCCESSMESSAGE))
                {
                    DbCmd.Parameters[SUCCESSMESSAGE].Value = DBNull.Value; // Default Value
                }
            }
        }


        /// <summary>
        /// Single Method that Deals With Getting Values of OutputParameters
        /// </summary>
        public void GetOutParameterValues(Zaldetor.Core.Common.BaseClass baseClass)
        {
            #region Scope of Variables
            const string RETURN = "@Return";
            const string ERRORID = "@ErrID";
            const string ERRORMESSAGE = "@ErrMsg";
            const string SUCCESSMESSAGE = "@SuccessMsg";
            #endregion

            if (DbCmd != null && baseClass != null)
            {
                // Outputs still holding DBNull leave the matching baseClass value as it was. The
                // cast unboxes, so the parameter value must be exactly an int.
                if (DbCmd.Parameters.Contains(RETURN) && DbCmd.Parameters[RETURN].Value != DBNull.Value)
                {
                    baseClass.Return = (int)DbCmd.Parameters[RETURN].Value;
                }

                // ErrID first sets ErrMsg from the fixed table in GenerateErrorMessageByErrorId; a
                // non-null @ErrMsg, read next, overwrites it, so text sent by the server takes
                // precedence over the table text.
                if (DbCmd.Parameters.Contains(ERRORID) && DbCmd.Parameters[ERRORID].Value != DBNull.Value)
                {
                    baseClass.ErrId = (int)DbCmd.Parameters[ERRORID].Value;
                    baseClass.ErrMsg = GenerateErrorMessageByErrorId(baseClass.ErrId);
                }

                if (DbCmd.Parameters.Contains(ERRORMESSAGE) && DbCmd.Parameters[ERRORMESSAGE].Value != DBNull.Value)
                {
                    baseClass.ErrMsg = DbCmd.Parameters[ERRORMESSAGE].Value.ToString();
                }
                if (DbCmd.Parameters.Contains(SUCCESSMESSAGE) && DbCmd.Parameters[SUCCESSMESSAGE].Value != DBNull.Value)
                {
                    baseClass.SuccessMsg = DbCmd.Parameters[SUCCESSMESSAGE].Value.ToString();
                }
            }
        }

        /// <summary>
        /// Generic Gets the Generic Type  
        /// </summary>
        /// <typeparam name="T">Generic Value from Db Converted to Type</typeparam>
        public T GetOutParameterValues<T>(string strColumn)
        {
            // The parameter name is the column name with an @ prefix, e.g. "Total" reads "@Total".
            // A missing parameter, a DBNull value or a null DbCmd yields default(T); otherwise
            // Convert.ChangeType converts the value to T.
            if (DbCmd != null && DbCmd.Parameters.Contains("@" + strColumn) && DbCmd.Parameters["@" + strColumn].Value != DBNull.Value)
            {
                return (T)Convert.ChangeType(DbCmd.Parameters["@" + strColumn].Value, typeof(T));
            }
            return default(T);
        }



        /// <summary>
        /// Generate ErrorMessage By ErrorId
        /// </summary>
        public String GenerateErrorMessageByErrorId(int errId)
        {
            #region Scope of Variables
            String strErrMsg;
            #endregion

            // Codes 0 to 7 and -1 map to fixed messages, e.g. errId 2 gives "Transaction Updated
            // successfully"; any other code yields an empty string.
            switch (errId)
            {
                case 0:
                    {
                        strErrMsg = "Transaction Failed";
                        break;
                    }
                case -1:
                    {
                        strErrMsg = "Duplicated Transaction Discovered / Transaction Already Exist";
                        break;
                    }
                case 1:
                    {
                        strErrMsg = "Transaction Inserted successfully";
                        break;
                    }
                case 2:
                    {
                        strErrMsg = "Transaction Updated successfully";
                        break;
                    }
                case 3:
                    {
                        strErrMsg = "Transaction Deleted successfully";
                        break;
                    }
                case 4:
                    {
                        strErrMsg = "Transaction Failed to Insert";
                        break;
                    }

                case 5:
                    {
                        strErrMsg = "Transaction Failed to Update";
                        break;
                    }
                case 6:
                    {
                        strErrMsg = "Transaction Failed to Delete";
                        break;
                    }
                case 7:
                    {
                        strErrMsg = "Duplicate Exists";
                        break;
                    }
                default:
                    {
                        strErrMsg = "";
                        break;
                    }

            }

            return strErrMsg;
        }




        /// <summary>
        /// Get a Type value from the Sql Column
        /// </summary>
        public T GetSqlParameterValue<T>(string columnName)
        {
            object retunObject = null;
            if (Reader != null)
            {
                // GetOrdinal resolves the column by name, so the caller must have advanced Reader
                // onto a row before calling.
                int inOrdinal = Reader.GetOrdinal(columnName);
                retunObject = Reader.GetValue(inOrdinal);
            }
            // Values whose text is empty also fall back to default(T), so a blank string column
            // read as int gives 0 instead of going through a conversion; anything else is
            // converted by Convert.ChangeType.
            if (retunObject == null || retunObject == DBNull.Value || retunObject.ToString() == "")
            {
                return default(T);
            }
            else
            {
                return (T)Convert.ChangeType(retunObject, typeof(T));
            }
        }



        /// <summary>
        /// Set the Parameter Value
        /// </summary>
        /// <param name="parm">Column name</param>
        /// <param name="parmValue">Column Value</param>
        public void SetSqlParameterValue(string parm, object parmValue)
        {
            // The name gets an @ prefix and must already be in DbCmd.Parameters, as it is after
            // parameter discovery for stored procedures. A null parmValue is stored as DBNull.
            _dbParm = null;
            if (!string.IsNullOrEmpty(parm))
            {
                _dbParm = DbCmd.Parameters["@" + parm];
            }
            if (parmValue != null)
            {
                _dbParm.Value = parmValue;
            }
            else
            {
                _dbParm.Value = DBNull.Value;
            }
        }
        public void SetSqlParameterValue(string parm, object parmValue, bool allowNulls)
        {
            _dbParm = null;
            if (!string.IsNullOrEmpty(parm))
            {
                _dbParm = DbCmd.Parameters["@" + parm];
            }
            // An empty parm leaves _dbParm null, and the call then sets nothing.
            if (_dbParm != null)
            {
                // With allowNulls, empty-looking values become DBNull: null, the empty string, an
                // int of 0 or below, default(DateTime) and false. For example 0 or -5 is sent as
                // NULL while 7 is sent as 7. The checks compare exact runtime types, so a long or
                // short 0 passes through unchanged.
                if (allowNulls)
                {
                    if (parmValue == null)
                    {
                        _dbParm.Value = DBNull.Value;
                    }
                    else if (parmValue != null && parmValue.GetType() == typeof(String) && parmValue.ToString() == "")
                    {
                        _dbParm.Value = DBNull.Value;
                    }
                    else if (parmValue != null && parmValue.GetType() == typeof(int) && Convert.ToInt32(parmValue) <= 0)
                    {
                        _dbParm.Value = DBNull.Value;
                    }
                    else if (parmValue != null && parmValue.GetType() == typeof(DateTime) && Convert.ToDateTime(parmValue) == default(DateTime))
                    {
                        _dbParm.Value = DBNull.Value;
                    }
                    else if (parmValue != null && parmValue.GetType() == typeof(bool) && Convert.ToBoolean(parmValue) == false)
                    {
                        _dbParm.Value = DBNull.Value;
                    }
                    else
                    {
                        _dbParm.Value = parmValue;
                    }
                }
                else
                {
                    _dbParm.Value = parmValue;
                }
            }
        }
        /// <summary>
        /// Set the Parameter Value for DataTable Valued Tables
        /// </summary>
        /// <param name="parm">Column Name</param>
        /// <param name="parmValue">Column Value</param>
        public void SetSqlParameterValueDataTable(string parm, DataTable parmValue) //For Passing Data Table to Sproc
        {
            // Adds a new table-valued parameter instead of filling a discovered one; the table
            // type name is fixed, so the columns of parmValue must match that server-side type.
            SqlParameter tvpAddress = new SqlParameter
            {
                ParameterName = "@" + parm,
                SqlDbType = SqlDbType.Structured,
                TypeName = "LocationAmtType_Temp",
                Value = parmValue
            };
            DbCmd.Parameters.Add(tvpAddress);
        }
        #endregion

        #region Configure Connections
        public void ConfigureConnection(string query)
        {
            // The shorter overloads supply the ConStr connection string from Constants and the
            // stored-procedure command type.
            ConfigureConnection(query, Utils.Constants.Conn, CommandType.StoredProcedure);
        }
        public void ConfigureConnection(string query, CommandType cmdType)
        {
            ConfigureConnection(query, Utils.Constants.Conn, cmdType);
        }
        public void ConfigureConnection(string query, string conn)
        {
            ConfigureConnection(query, conn, CommandType.StoredProcedure);
        }

        public void ConfigureConnection(string query, string conn, CommandType cmdType)
        {
            // Each call replaces Db and DbCmd, so parameters set on an earlier command are not
            // carried over.
            Db = new SqlDatabase(conn);

            if (cmdType == CommandType.StoredProcedure)
            {
                DbCmd = Db.GetStoredProcCommand(query);
            }
            else
            {
                // Text commands get no parameter discovery, so any parameters they need must be
                // added by the caller.
                DbCmd = Db.GetSqlStringCommand(query);
                DbCmd.CommandType = CommandType.Text;
            }

            // CommandTimeout is in seconds, here 120.
            DbCmd.CommandTimeout = Utils.Constants.ConnTimeOut;
            if (cmdType == CommandType.StoredProcedure)
            {
                // DiscoverParameters asks the server for the procedure's parameters and adds them
                // to DbCmd; the name-based setters and the output helpers rely on these entries.
                Db.DiscoverParameters(DbCmd);
            }
        }
        #endregion
    }
}
