/*
 * Maps user-account records to and from stored procedures. Each public method of
 * DaUsersInformation names one procedure, binds fields of a UsersInformation object as parameters,
 * runs it through the inherited Db and DbCmd members, and reports the outcome on that same object.
 * The order is always the same: ConfigureConnection, then parameters, then execution, then reading
 * results. A finally block clears Db and DbCmd, so every call must configure them again, and calls
 * on one instance must not overlap. Exceptions raised inside each try become ErrId -1 plus the
 * exception message, and list methods return null in that case; the three small classes at the end
 * carry a status flag, a response envelope and a null-preserving string conversion.
 */
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Utils;
using System;
using System.Collections.Generic;
using System.Data;

namespace Zaldetor.DataAccess.Entity
{
    /// <summary>
    /// Db, DbCmd, Reader and the parameter helpers come from DaBaseClass and are instance state
    /// shared by every method below. Each method leaves Db and DbCmd null when it ends, so no
    /// method can rely on a command set up by an earlier call.
    /// </summary>
    public class DaUsersInformation : DaBaseClass
    {
        //Updating Users Information
        public UsersInformation UsersInformation_InsertOrUpdate(UsersInformation cUsersInformation)
        {
            // The try also covers ConfigureConnection, so a failure while setting up the command
            // is reported through ErrId and ErrMsg just like a failure of the procedure itself.
            try
            {
                //Configure Connection and DBCommand Object
                ConfigureConnection("usp_UsersInformation_Update", Constants.Conn);

                //Get Parameter Values
                SetSqlParameterValue("UserID", cUsersInformation.UserId);
                SetSqlParameterValue("UserName", cUsersInformation.UserName);
                SetSqlParameterValue("FirstName", cUsersInformation.FirstName);
                SetSqlParameterValue("LastName", cUsersInformation.LastName);
                SetSqlParameterValue("OtherNames", cUsersInformation.OtherNames);
                SetSqlParameterValue("MinID", cUsersInformation.MinId);
                SetSqlParameterValue("InstitutionCode", cUsersInformation.InstitutionCode);
                // Both the modifier's name and its numeric id are copied from the object without
                // any check, so the caller has to fill both.
                SetSqlParameterValue("LastModifiedBy", cUsersInformation.LastModifiedBy);
                SetSqlParameterValue("LastModifiedByID", cUsersInformation.LastModifiedById);
                SetSqlParameterValue("UserLevelID", cUsersInformation.UserLevelId);
                // ErrMsg and ErrID are bound with null and read back only after execution. Apart
                // from the catch block, the procedure alone decides their values.
                SetSqlParameterValue("ErrMsg", null);
                SetSqlParameterValue("ErrID", null);

                //Set Out Parameter Values
                SetOutParameterValues(cUsersInformation);

                //Execute StoreProcedure
                Console.WriteLine(Db.ExecuteNonQuery(DbCmd));

                //Get Out Parameter Values
                cUsersInformation.ErrId = GetOutParameterValues<int>("ErrID");
                // These reads come after ExecuteNonQuery. If execution throws, control goes
                // straight to the catch and they never run.
                cUsersInformation.ErrMsg = GetOutParameterValues<string>("ErrMsg");

            }
            catch (Exception ex)
            {
                //Catch common exception and update error description to object passed in
                cUsersInformation.ErrMsg = ex.Message;
                // -1 marks an exception caught in this layer, as distinct from an ErrID value that
                // came back from the procedure. The exception is swallowed here, so callers learn
                // of a failure only through ErrId and ErrMsg.
                cUsersInformation.ErrId = -1;
            }
            finally
            {
                // Clearing both fields on success and on failure forces the next method to call
                // ConfigureConnection first. Any Db member used before that would throw a
                // NullReferenceException on the null field.
                Db = null;
                DbCmd = null;
            }

            // The instance that was passed in is returned, now carrying ErrId and ErrMsg, so the
            // argument and the result are the same object.
            return cUsersInformation;
        }

        //Inserting users information
        public UsersInformation UsersInformation_Insert(UsersInformation cUsersInformation)
        {
            // Uses the same flow as the update method but binds the creation fields and no UserID.
            // Only ErrID and ErrMsg are read back, so UserId on the object stays as the caller set
            // it.
            try
            {
                //Configure Connection and DBCommand Object
                ConfigureConnection("usp_UsersInformation_Insert", Constants.Conn);

                //Get Parameter Values
                SetSqlParameterValue("UserName", cUsersInformation.UserName);
                // Password and VCode go to the procedure exactly as they sit on the object,
                // because this method does nothing to transform them.
                SetSqlParameterValue("Password", cUsersInformation.Password);
                SetSqlParameterValue("VCode", cUsersInformation.VCode);
                SetSqlParameterValue("FirstName", cUsersInformation.FirstName);
                SetSqlParameterValue("OtherNames", cUsersInformation.OtherNames);
                SetSqlParameterValue("LastName", cUsersInformation.LastName);
                SetSqlParameterValue("MinID", cUsersInformation.MinId);
                SetSqlParameterValue("MinName", cUsersInformation.MinName);
                SetSqlParameterValue("StateName", cUsersInformation.StateName);
                SetSqlParameterValue("InstitutionCode", cUsersInformation.InstitutionCode);
                SetSqlParameterValue("ActivationCode", cUsersInformation.ActivationCode);
                SetSqlParameterValue("CreatedByID", cUsersInformation.CreatedById);
                SetSqlParameterValue("CreatedBy", cUsersInformation.CreatedBy);
                // MaxAppConstant and MaxApprovedCount are bound here but not in the update method,
                // so an update cannot change them through this class.
                SetSqlParameterValue("MaxAppConstant", cUsersInformation.MaxAppConstant);
                SetSqlParameterValue("MaxApprovedCount", cUsersInformation.MaxApprovedCount);
                SetSqlParameterValue("UserLevelID", cUsersInformation.UserLevelId);
                // The same null-then-read-back pattern as the update method: the procedure fills
                // ErrMsg and ErrID.
                SetSqlParameterValue("ErrMsg", null);
                SetSqlParameterValue("ErrID", null);

                //Set Out Parameter Values
                SetOutParameterValues(cUsersInformation);

                //Execute StoreProcedure
                Console.WriteLine(Db.ExecuteNonQuery(DbCmd));

                //Get Out Parameter Values
                cUsersInformation.ErrId = GetOutParameterValues<int>("ErrID");
                cUsersInformation.ErrMsg = GetOutParameterValues<string>("ErrMsg");

            }
            catch (Exception ex)
            {
                //Catch common exception and update error description to object passed in
                cUsersInformation.ErrMsg = ex.Message;
                cUsersInformation.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }

            return cUsersInformation;
        }



        //Creating Presiding Year
        public UsersInformation PresidingYear_Insert(UsersInformation cpresidingyear)
        {
            // Uses UsersInformation only as a carrier for a year record. Three inputs are sent
            // (Year, CreatedBy, LastModifiedBy), and only ErrId and ErrMsg are written back to the
            // object.
            try
            {
                //Configure Connection and DBCommand Object
                ConfigureConnection("usp_PreYear", Constants.Conn);
                SetSqlParameterValue("Year", cpresidingyear.Year);
                SetSqlParameterValue("CreatedBy", cpresidingyear.CreatedBy);
                SetSqlParameterValue("LastModifiedBy", cpresidingyear.LastModifiedBy);
                SetSqlParameterValue("ErrMsg", null);
                SetSqlParameterValue("ErrID", null);
                // The outputs are registered after the inputs are bound and before execution,
                // matching the order used by the other write methods.
                SetOutParameterValues(cpresidingyear);
                Console.WriteLine(Db.ExecuteNonQuery(DbCmd));
                cpresidingyear.ErrId = GetOutParameterValues<int>("ErrID");
                // The year, creator and modifier fields are left untouched, so the returned object
                // differs from the argument only in its error fields.
                cpresidingyear.ErrMsg = GetOutParameterValues<string>("ErrMsg");
            }
            catch (Exception ex)
            {
                //Catch common exception and update error description to object passed in
                cpresidingyear.ErrMsg = ex.Message;
                cpresidingyear.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }

            return cpresidingyear;
        }


        /// <summary>
        /// Add New Admin
        /// </summary>
        /// <param name="cUsersInformation"></param>
        /// <returns></returns>
        public UsersInformation UsersInformation_InsertAgencyAdmin(UsersInformation cUsersInformation)
        {
            // Unlike UsersInformation_Insert, this binds a UserID output and copies it into Return
            // after execution. The caller therefore finds the new user's id in Return, not in
            // UserId.
            try
            {
                //Configure Connection and DBCommand Object
                ConfigureConnection("usp_UsersInformation_InsertAgencyAdmin", Constants.Conn);

                //Get Parameter Values
                SetSqlParameterValue("UserName", cUsersInformation.UserName);
                SetSqlParameterValue("Password", cUsersInformation.Password);
                SetSqlParameterValue("VCode", cUsersInformation.VCode);
                SetSqlParameterValue("FirstName", cUsersInformation.FirstName);
                SetSqlParameterValue("OtherNames", cUsersInformation.OtherNames);
                SetSqlParameterValue("Email", cUsersInformation.LastName);
                SetSqlParameterValue("MinID", cUsersInformation.MinId);
                SetSqlParameterValue("MinName", cUsersInformation.MinName);
                SetSqlParameterValue("StateName", cUsersInformation.StateName);
                SetSqlParameterValue("InstitutionCode", cUsersInformation.InstitutionCode);
                SetSqlParameterValue("ActivationCode", cUsersInformation.ActivationCode);
                SetSqlParameterValue("CreatedByID", cUsersInformation.CreatedById);
                SetSqlParameterValue("CreatedBy", cUsersInformation.CreatedBy);
                // UserLevelID is sent, but MaxAppConstant and MaxApprovedCount are not, which is
                // another difference from UsersInformation_Insert.
                SetSqlParameterValue("UserLevelID", cUsersInformation.UserLevelId);
                SetSqlParameterValue("ErrMsg", null);
                SetSqlParameterValue("ErrID", null);
                // UserID starts as null and is expected back from the procedure. It is read below
                // with the other outputs.
                SetSqlParameterValue("UserID", null);

                //Set Out Parameter Values
                SetOutParameterValues(cUsersInformation);

                //Execute StoreProcedure
                Console.WriteLine(Db.ExecuteNonQuery(DbCmd));

                //Get Out Parameter Values
                cUsersInformation.ErrId = GetOutParameterValues<int>("ErrID");
                cUsersInformation.ErrMsg = GetOutParameterValues<string>("ErrMsg");
                // The value is converted to int by GetOutParameterValues<int> and stored in
                // Return. The UserId property of the object is never changed by this method.
                cUsersInformation.Return = GetOutParameterValues<int>("UserID");

            }
            catch (Exception ex)
            {
                //Catch common exception and update error description to object passed in
                cUsersInformation.ErrMsg = ex.Message;
                // On this path Return is not written, so it keeps whatever value it held before
                // the call.
                cUsersInformation.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }

            return cUsersInformation;
        }

        //Deleting Users Information
        public UsersInformation UsersInformation_Delete(UsersInformation cUsersInformation)
        {
            // Only UserID is bound and no outputs are registered. On success, ErrId and ErrMsg
            // keep whatever the caller set, so they should start at neutral values if the caller
            // wants to tell success from an earlier failure.
            try
            {
                //Configure Connection and DBCommand Object
                ConfigureConnection("usp_UsersInformation_Delete", Constants.Conn);

                //Get Parameter Values
                SetSqlParameterValue("UserID", cUsersInformation.UserId);

                //Execute StoreProcedure
                Db.ExecuteNonQuery(DbCmd);
            }
            catch (Exception ex)
            {
                //Catch common exception and update error description to object passed in
                cUsersInformation.ErrMsg = ex.Message;
                // This is the only place in the method that changes ErrId. The count returned by
                // ExecuteNonQuery above is discarded.
                cUsersInformation.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }

            // The object is returned unchanged on success, so its fields cannot show whether any
            // row was removed.
            return cUsersInformation;
        }

        //Getting a List of Users Information
        public List<UsersInformation> UsersInformation_List(UsersInformation cUsersInformation)
        {
            // Declared before the try so that the final return can reach it. It becomes an empty
            // list before any database work, so a query with no rows gives an empty list, not
            // null.
            List<UsersInformation> ListOfActivityDetail = null;

            // The reader is opened in a using block, so it is disposed even if a column read
            // throws partway through. In that case the rows mapped so far are discarded, because
            // the catch returns null.
            try
            {
                //Initializing list 
                ListOfActivityDetail = new List<UsersInformation>();

                //Configure Connection and DBCommand Object
                ConfigureConnection("usp_UsersInformation_List", Constants.Conn);

                //Get Parameter Value
                SetSqlParameterValue("UserID", cUsersInformation.UserId, true);

                //Getting Data by execute reader
                using (Reader = Db.ExecuteReader(DbCmd))
                {
                    //Read all data
                    while (Reader.Read())
                    {
                        //Adding Data in an object list, casting result to object type
                        ListOfActivityDetail.Add(new UsersInformation
                        {
                            UserId = GetSqlParameterValue<int>("UserID"),
                            UserName = GetSqlParameterValue<string>("UserName"),
                            Password = GetSqlParameterValue<string>("Password"),
                            WrongLoginAttempt = GetSqlParameterValue<int>("WrongLoginAttempt"),
                            IsEnabled = GetSqlParameterValue<bool>("IsEnabled"),
                            IsLocked = GetSqlParameterValue<char>("IsLocked"),
                            MinId = GetSqlParameterValue<int>("MinID"),
                            MinName = GetSqlParameterValue<string>("MinName"),
                            StateName = GetSqlParameterValue<string>("StateName"),
                            InstitutionCode = GetSqlParameterValue<int>("InstitutionCode"),
                            CreatedDate = GetSqlParameterValue<DateTime>("CreatedDate"),
                            CreatedBy = GetSqlParameterValue<string>("CreatedBy"),
                            IsDeleted = GetSqlParameterValue<bool>("IsDeleted"),
                            LastModifiedBy = GetSqlParameterValue<string>("LastModifiedBy"),
                            DateLastmodified = GetSqlParameterValue<DateTime>("DateLastmodified"),
                            IsApproved = GetSqlParameterValue<bool>("IsApproved"),
                            MaxApprovedCount = GetSqlParameterValue<int>("MaxApprovedCount"),
                            ApprovalCount = GetSqlParameterValue<int>("ApprovalCount"),
                            UserLevelId = GetSqlParameterValue<int>("UserLevelID")

                        });
                    }
                }

            }
            catch (Exception ex)
            {
                //Catch common exception and update error description to object passed in
                cUsersInformation.ErrMsg = ex.Message;
                // The argument object is the only channel that tells the caller why no list came
                // back.
                cUsersInformation.ErrId = -1;
                // Null, as opposed to an empty list, separates a failed call from a query that
                // matched no users, so callers must check for null before iterating.
                return null;
            }
            finally
            {
                // The finally still runs after the return in the catch, so Db and DbCmd are
                // cleared on both paths.
                Db = null;
                DbCmd = null;
            }

            // The list holds one new UsersInformation per row, in the order the reader returned
            // the rows.
            return ListOfActivityDetail;
        }



        //Getting a List of Users Information
        public List<UsersInformation> AllAssUserList(UsersInformation cUsersInformation)
        {
            // Filters by InstitutionCode, MinID and UserLevelID. It maps a narrower column set
            // than UsersInformation_List: it includes the UserLevel text and PwdExpired, but no
            // password, lock or audit-date columns.
            List<UsersInformation> AppUserInfor = null;

            try
            {
                //Initializing list 
                AppUserInfor = new List<UsersInformation>();

                //Configure Connection and DBCommand Object
                ConfigureConnection("usp_UsersInformation_ListInstitution", Constants.Conn);

                //Get Parameter Value
                SetSqlParameterValue("InstitutionCode", cUsersInformation.InstitutionCode, true);
                // All three filter values come from the argument object and are passed as they
                // stand, default values included.
                SetSqlParameterValue("MinID", cUsersInformation.MinId, true);
                SetSqlParameterValue("UserLevelID", cUsersInformation.UserLevelId, true);

                //Getting Data by execute reader
                using (Reader = Db.ExecuteReader(DbCmd))
                {
                    //Read all data
                    while (Reader.Read())
                    {
                        //Adding Data in an object list, casting result to object type
                        AppUserInfor.Add(new UsersInformation
                        {
                            UserId = GetSqlParameterValue<int>("UserID"),
                            FirstName = GetSqlParameterValue<string>("FirstName"),
                            OtherNames = GetSqlParameterValue<string>("OtherNames"),
                            LastName = GetSqlParameterValue<string>("LastName"),
                            UserName = GetSqlParameterValue<string>("UserName"),
                            PwdExpired = GetSqlParameterValue<bool>("PwdExpired"),
                            IsEnabled = GetSqlParameterValue<bool>("IsEnabled"),
                            CreatedBy = GetSqlParameterValue<string>("CreatedBy"),
                            IsApproved = GetSqlParameterValue<bool>("IsApproved"),
                            UserLevelId = GetSqlParameterValue<int>("UserLevelID"),
                            UserLevel = GetSqlParameterValue<string>("UserLevel")

                        });
                    }
                }

            }
            catch (Exception ex)
            {
                //Catch common exception and update error description to object passed in
                cUsersInformation.ErrMsg = ex.Message;
                cUsersInformation.ErrId = -1;
                // As in the other list methods, null here means an exception occurred, and the
                // details are on cUsersInformation.
                return null;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }

            // An empty list means the procedure returned no rows for the given filters.
            return AppUserInfor;
        }








        //Getting a List of Users Harmonized Information
        public List<UsersInformation> AllHarmonizedUserList(UsersInformation cUsersInformation)
        {
            // Calls the same procedure as AllAssUserList and maps the same eleven columns in a
            // different order. The only difference in the request is the extra
            // HarmonizedUserLevelId parameter.
            List<UsersInformation> AppUserInfor = null;

            try
            {
                //Initializing list 
                AppUserInfor = new List<UsersInformation>();

                //Configure Connection and DBCommand Object
                ConfigureConnection("usp_UsersInformation_ListInstitution", Constants.Conn);

                //Get Parameter Value
                SetSqlParameterValue("InstitutionCode", cUsersInformation.InstitutionCode, true);
                SetSqlParameterValue("MinID", cUsersInformation.MinId, true);
                SetSqlParameterValue("UserLevelID", cUsersInformation.UserLevelId, true);
                // This parameter is the single thing that separates this call from AllAssUserList
                // on usp_UsersInformation_ListInstitution.
                SetSqlParameterValue("HarmonizedUserLevelId", cUsersInformation.HarmonizedUserLevelId, true);

                //Getting Data by execute reader
                using (Reader = Db.ExecuteReader(DbCmd))
                {
                    //Read all data
                    while (Reader.Read())
                    {
                        //Adding Data in an object list, casting result to object type
                        AppUserInfor.Add(new UsersInformation
                        {
                            UserId = GetSqlParameterValue<int>("UserID"),
                            FirstName = GetSqlParameterValue<string>("FirstName"),
                            OtherNames = GetSqlParameterValue<string>("OtherNames"),
                            LastName = GetSqlParameterValue<string>("LastName"),
                            UserName = GetSqlParameterValue<string>("UserName"),
                            PwdExpired = GetSqlParameterValue<bool>("PwdExpired"),
                            IsEnabled = GetSqlParameterValue<bool>("IsEnabled"),
                            UserLevelId = GetSqlParameterValue<int>("UserLevelID"),
                            UserLevel = GetSqlParameterValue<string>("UserLevel"),
                            CreatedBy = GetSqlParameterValue<string>("CreatedBy"),
                            IsApproved = GetSqlParameterValue<bool>("IsApproved")

                        });
                    }
                }

            }
            catch (Exception ex)
            {
                //Catch common exception and update error description to object passed in
                cUsersInformation.ErrMsg = ex.Message;
                cUsersInformation.ErrId = -1;
                // Null signals failure, while an empty list signals no matching users.
                return null;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }

            return AppUserInfor;
        }

        //Getting a List of Users Information Pending Approval
        public List<UsersInformation> UsersInformation_ListApproval(UsersInformation cUsersInformation,int userId)
        {
            // The UserID filter comes from the separate userId argument, not from
            // cUsersInformation.UserId. InstitutionCode and MinId are taken from the object.
            List<UsersInformation> ListOfApproveDetail = null;

            // The row mapping here is the widest in the class. It adds CreatedById and
            // MaxAppConstant to the columns read by UsersInformation_List.
            try
            {
                //Initializing list 
                ListOfApproveDetail = new List<UsersInformation>();

                //Configure Connection and DBCommand Object
                ConfigureConnection("usp_UsersInforApproval", Constants.Conn);

                //Get Parameter Value
                SetSqlParameterValue("InstitutionCode", cUsersInformation.InstitutionCode, true);
                SetSqlParameterValue("MinID", cUsersInformation.MinId, true);
                SetSqlParameterValue("UserID", userId, true);
                Console.WriteLine(Db.ExecuteNonQuery(DbCmd));

                //Getting Data by execute reader
                using (Reader = Db.ExecuteReader(DbCmd))
                {
                    //Read all data
                    while (Reader.Read())
                    {
                        //Adding Data in an object list, casting result to object type
                        ListOfApproveDetail.Add(new UsersInformation
                        {
                            UserId = GetSqlParameterValue<int>("UserID"),
                            FirstName = GetSqlParameterValue<string>("FirstName"),
                            OtherNames = GetSqlParameterValue<string>("OtherNames"),
                            UserName = GetSqlParameterValue<string>("UserName"),
                            Password = GetSqlParameterValue<string>("Password"),
                            WrongLoginAttempt = GetSqlParameterValue<int>("WrongLoginAttempt"),
                            IsEnabled = GetSqlParameterValue<bool>("IsEnabled"),
                            IsLocked = GetSqlParameterValue<char>("IsLocked"),
                            MinId = GetSqlParameterValue<int>("MinID"),
                            MinName = GetSqlParameterValue<string>("MinName"),
                            StateName = GetSqlParameterValue<string>("StateName"),
                            InstitutionCode = GetSqlParameterValue<int>("InstitutionCode"),
                            CreatedDate = GetSqlParameterValue<DateTime>("CreatedDate"),
                            CreatedBy = GetSqlParameterValue<string>("CreatedBy"),
                            CreatedById = GetSqlParameterValue<int>("CreatedByID"),
                            IsDeleted = GetSqlParameterValue<bool>("IsDeleted"),
                            LastModifiedBy = GetSqlParameterValue<string>("LastModifiedBy"),
                            DateLastmodified = GetSqlParameterValue<DateTime>("DateLastmodified"),
                            IsApproved = GetSqlParameterValue<bool>("IsApproved"),
                            MaxApprovedCount = GetSqlParameterValue<int>("MaxApprovedCount"),
                            ApprovalCount = GetSqlParameterValue<int>("ApprovalCount"),
                            MaxAppConstant = GetSqlParameterValue<int>("MaxAppConstant"),
                            UserLevelId = GetSqlParameterValue<int>("UserLevelID")

                        });
                    }
                }

            }
            catch (Exception ex)
            {
                //Catch common exception and update error description to object passed in
                cUsersInformation.ErrMsg = ex.Message;
                cUsersInformation.ErrId = -1;
                // The failure details are written to cUsersInformation, not to anything tied to
                // the userId argument.
                return null;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }

            return ListOfApproveDetail;
        }


        //Getting Users Login Access Count
        public List<UsersInformation> LoginAccessAccountCount(UsersInformation cUsersInformation)
        {
            // Binds only UserID and maps each row with exactly the same nineteen columns as
            // UsersInformation_List. The two methods differ only in the procedure they call.
            List<UsersInformation> LoginAccessAccountCount = null;

            try
            {
                //Initializing list 
                LoginAccessAccountCount = new List<UsersInformation>();

                //Configure Connection and DBCommand Object
                ConfigureConnection("Stp_FetchCountLoginAcess", Constants.Conn);

                //Get Parameter Value
                SetSqlParameterValue("UserID", cUsersInformation.UserId, true);

                //Getting Data by execute reader
                using (Reader = Db.ExecuteReader(DbCmd))
                {
                    //Read all data
                    while (Reader.Read())
                    {
                        //Adding Data in an object list, casting result to object type
                        LoginAccessAccountCount.Add(new UsersInformation
                        {
                            UserId = GetSqlParameterValue<int>("UserID"),
                            UserName = GetSqlParameterValue<string>("UserName"),
                            Password = GetSqlParameterValue<string>("Password"),
                            WrongLoginAttempt = GetSqlParameterValue<int>("WrongLoginAttempt"),
                            IsEnabled = GetSqlParameterValue<bool>("IsEnabled"),
                            IsLocked = GetSqlParameterValue<char>("IsLocked"),
                            MinId = GetSqlParameterValue<int>("MinID"),
                            MinName = GetSqlParameterValue<string>("MinName"),
                            StateName = GetSqlParameterValue<string>("StateName"),
                            InstitutionCode = GetSqlParameterValue<int>("InstitutionCode"),
                            CreatedDate = GetSqlParameterValue<DateTime>("CreatedDate"),
                            CreatedBy = GetSqlParameterValue<string>("CreatedBy"),
                            IsDeleted = GetSqlParameterValue<bool>("IsDeleted"),
                            LastModifiedBy = GetSqlParameterValue<string>("LastModifiedBy"),
                            DateLastmodified = GetSqlParameterValue<DateTime>("DateLastmodified"),
                            IsApproved = GetSqlParameterValue<bool>("IsApproved"),
                            MaxApprovedCount = GetSqlParameterValue<int>("MaxApprovedCount"),
                            ApprovalCount = GetSqlParameterValue<int>("ApprovalCount"),
                            UserLevelId = GetSqlParameterValue<int>("UserLevelID")

                        });
                    }
                }

            }
            catch (Exception ex)
            {
                //Catch common exception and update error description to object passed in
                cUsersInformation.ErrMsg = ex.Message;
                cUsersInformation.ErrId = -1;
                // Null again means an exception, and an empty list means no rows.
                return null;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }

            return LoginAccessAccountCount;
        }




        //Getting Login Access Information
        public UsersInformation LoginAccessAccount(UsersInformation cUsersInformation)
        {
            // ExecuteDataSet makes both result tables available at once. The first table carries
            // ResponseCode and ResponseMsg, and the second carries the user row.
            try
            {
                //Configure Connection and DBCommand Object
                ConfigureConnection("Stp_LoginAcessVerification", Constants.Conn);

                //Get Parameter Value
                SetSqlParameterValue("UserName", cUsersInformation.UserName);
                // UserName, Password and InstitutionCode are sent as the caller set them. This
                // method only interprets the response the procedure returns.
                SetSqlParameterValue("Password", cUsersInformation.Password);
                SetSqlParameterValue("InstitutionCode", cUsersInformation.InstitutionCode);

                //Getting Data By Execute DataSet
                DataSet ds = Db.ExecuteDataSet(DbCmd);

                //check result
                if (ds.Tables.Count == 2 && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0]["ResponseCode"] as string == "0" && ds.Tables[1].Rows.Count > 0)
                {
                    //get first row of second table
                    DataRow obj = ds.Tables[1].Rows[0];

                    //assign obj
                    cUsersInformation.UserName = obj["UserName"] as string;
                    // This row is reached only when all four checks pass: exactly two tables, a
                    // row in the first, its ResponseCode equal to the string "0", and a row in the
                    // second. A numeric ResponseCode fails the as string cast and so counts as a
                    // failure. Fields read with as string become null for a DBNull column instead
                    // of failing.
                    cUsersInformation.FirstName = obj["FirstName"] as string;
                    cUsersInformation.LastName = obj["LastName"] as string;
                    cUsersInformation.CreatedBy = obj["CreatedBy"] as string;
                    // Convert.ToInt32 throws on DBNull, and the catch turns that into ErrId -1. So
                    // MaxAppConstant, UserID, UserLevelID, AssessmentTypeId, MinID,
                    // InstitutionCode and CreatedByID must all be non-null for a login to succeed.
                    cUsersInformation.MaxAppConstant = Convert.ToInt32(obj["MaxAppConstant"]);
                    cUsersInformation.UserId = Convert.ToInt32(obj["UserID"]);
                    // The password from the row replaces the value the caller sent.
                    cUsersInformation.Password = obj["Password"] as string;
                    cUsersInformation.UserLevelId = Convert.ToInt32(obj["UserLevelID"]);
                    cUsersInformation.AssessmentTypeId = Convert.ToInt32(obj["AssessmentTypeId"]);
                    cUsersInformation.MinId = Convert.ToInt32(obj["MinID"]);
                    cUsersInformation.MinName = obj["MinName"] as string;
                    cUsersInformation.MinistryCode = obj["MinistryCode"] as string;
                    // StateID is read as a string. A column of any other type would give null here
                    // rather than an error.
                    cUsersInformation.StateId = obj["StateID"] as string;
                    cUsersInformation.StateName = obj["StateName"] as string;
                    // as bool? yields null both for DBNull and for a non-boolean column, so these
                    // four flags can be true, false or null.
                    cUsersInformation.HarmonizedStatus = obj["HarmonizedStatus"] as bool?;
                    cUsersInformation.IsAccountActivated = obj["IsAccountActivated"] as bool?;
                    cUsersInformation.QuantityBase = obj["QuantityBase"] as bool?;
                    cUsersInformation.NonAssBaseSetUp = obj["NonAssBaseSetUp"] as bool?;
                    // InstitutionCode is overwritten from the row, so the returned object carries
                    // the stored value rather than the submitted one.
                    cUsersInformation.InstitutionCode = Convert.ToInt32(obj["InstitutionCode"]);
                    cUsersInformation.CreatedById = Convert.ToInt32(obj["CreatedByID"]);
                    // string.Format turns DBNull into an empty string, which TryParse rejects. A
                    // missing EnabledDate therefore leaves the property as it was instead of
                    // throwing.
                    if (DateTime.TryParse(string.Format("{0}", obj["EnabledDate"]), out DateTime datevalue))
                    {
                        cUsersInformation.EnabledDate = datevalue;
                    }
                }
                else
                {
                    // This default is kept only when the first table has no rows. If the result
                    // has no tables at all, the Tables[0] access below throws, and the catch
                    // reports the exception text instead.
                    string errorMessage = "Error occur";

                    //get message in first table
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // If ResponseMsg is DBNull or not text, the as string cast gives null,
                        // which replaces the default and leaves ErrMsg null.
                        errorMessage = ds.Tables[0].Rows[0]["ResponseMsg"] as string;
                    }

                    // The success branch never sets ErrId, so -1 is the failure signal, and
                    // callers should pass an object whose ErrId is not already -1.
                    cUsersInformation.ErrId = -1;
                    cUsersInformation.ErrMsg = errorMessage;
                }
            }
            catch (Exception ex)
            {
                //Catch common exception and update error description to object passed in
                cUsersInformation.ErrMsg = ex.Message;
                cUsersInformation.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }

            // On success the argument carries the user's details, and on failure it carries only
            // the updated ErrId and ErrMsg.
            return cUsersInformation;
        }




        //Getting login hash information
        public UsersInformation LoginHarsh(UsersInformation cUsersInforHarsh)
        {
            // Looks up a user by UserName and InstitutionCode without sending a password. It
            // copies back the stored Password, VCode and status flags, and judges the two-table
            // response with the same four checks as LoginAccessAccount.
            try
            {
                //Configure Connection and DBCommand Object
                ConfigureConnection("Stp_LoginUsersInforHarsh", Constants.Conn);

                //Get Parameter Value
                SetSqlParameterValue("UserName", cUsersInforHarsh.UserName);
                SetSqlParameterValue("InstitutionCode", cUsersInforHarsh.InstitutionCode);

                //Getting Data By Execute DataSet
                DataSet ds = Db.ExecuteDataSet(DbCmd);

                //check result
                if (ds.Tables.Count == 2 && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0]["ResponseCode"] as string == "0" && ds.Tables[1].Rows.Count > 0)
                {
                    //get first row of second table
                    DataRow obj = ds.Tables[1].Rows[0];

                    //assign obj
                    cUsersInforHarsh.UserName = obj["UserName"] as string;
                    // Password and VCode on the returned object come from the row and replace
                    // anything the caller set.
                    cUsersInforHarsh.Password = obj["Password"] as string;
                    cUsersInforHarsh.VCode = obj["VCode"] as string;
                    cUsersInforHarsh.InstitutionCode = Convert.ToInt32(obj["InstitutionCode"]);
                    // Convert.ToChar accepts a one-character string or a numeric code. DBNull or a
                    // longer string throws, which ends in the catch with ErrId -1.
                    cUsersInforHarsh.IsLocked = Convert.ToChar(obj["IsLocked"]);
                    // Convert.ToBoolean accepts a boolean or bit value, a non-zero or zero number,
                    // or the text True or False. DBNull or other text throws.
                    cUsersInforHarsh.IsEnabled = Convert.ToBoolean(obj["IsEnabled"]);
                    cUsersInforHarsh.IsApproved = Convert.ToBoolean(obj["IsApproved"]);
                }
                else
                {
                    string errorMessage = "Error occur";

                    //get message in first table
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // As in LoginAccessAccount, a DBNull or non-text ResponseMsg leaves ErrMsg
                        // null even though ErrId is -1.
                        errorMessage = ds.Tables[0].Rows[0]["ResponseMsg"] as string;
                    }

                    cUsersInforHarsh.ErrId = -1;
                    cUsersInforHarsh.ErrMsg = errorMessage;
                }
            }
            catch (Exception ex)
            {
                //Catch common exception and update error description to object passed in
                cUsersInforHarsh.ErrMsg = ex.Message;
                cUsersInforHarsh.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }

            // As in LoginAccessAccount, ErrId is left unchanged on success.
            return cUsersInforHarsh;
        }
    }

    /// <summary>
    /// A status carrier in which only StatusId decides success. StatusMessage is free text and has
    /// no effect on IsSuccessful.
    /// </summary>
    public class MessageClass
    {
        /// <summary>
        /// Message Flag, One For success
        /// </summary>
        public int StatusId { get; set; }
        public string StatusMessage { get; set; }
        /// <summary>
        /// Computed from StatusId on every read and never stored, so it follows any later change to
        /// StatusId.
        /// </summary>
        public bool IsSuccessful
        {
            get
            {
                // Only the exact value 1 counts: a StatusId of 0, -1 or 2 all give false.
                return StatusId == 1;
            }
        }
    }
    /// <summary>
    /// StatusCode is a string here, unlike the int StatusId of MessageClass. ResponseObject is
    /// typed as object, so readers must cast it back to whatever type was stored.
    /// </summary>
    public class ResponseMessages
    {
        public string StatusCode { get; set; }
        public string StatusMessage { get; set; }
        public object ResponseObject { get; set; }
    }
    /// <summary>
    /// Declared static and non-generic so that ObjectToString can be an extension method callable
    /// on any value.
    /// </summary>
    public static class SessionNullChecker
    {
        public static string ObjectToString(this object value)
        {
            // Convert.ToString on a null object returns an empty string, so this early return
            // keeps null as null. For example, null gives null while 5 gives "5".
            if (value == null)
                return null;
            // Any non-null value goes through Convert.ToString, so DBNull.Value comes back as an
            // empty string, not null.
            return Convert.ToString(value);
        }
    }
}
