/*
 * Wraps the RevenueLocation stored procedures in three write methods and several list queries.
 * Insert, update and delete return the caller's object. The list queries build new RevenueLocation
 * objects from reader rows. Every method follows the pattern inherited from DaBaseClass:
 * ConfigureConnection names the procedure, SetSqlParameterValue binds the inputs, Db executes
 * DbCmd, and the finally block nulls Db and DbCmd, so each call depends on its own
 * ConfigureConnection. Exceptions never propagate; the message goes to ErrMsg and ErrId is set to
 * -1 on the object passed in, so callers of the list methods must check that object as well as the
 * returned list.
 */
using System;
using System.Collections.Generic;
using Zaldetor.Core.Common;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Utils;

namespace Zaldetor.DataAccess.Entity
{
	/// <summary>
	/// Declares no fields of its own; Db, DbCmd and Reader come from DaBaseClass and are shared by
	/// every method of an instance, so calls on one instance must not overlap or one call's finally
	/// block will null the other's command.
	/// </summary>
	public class DaRevenueLocation : DaBaseClass
	{
		/// <summary>
		/// Unlike update and delete, this method reads ErrID and ErrMsg back from the procedure, so
		/// on success those two properties carry the procedure's own result rather than the values
		/// the caller set.
		/// </summary>
		public RevenueLocation RevenueLocation_Insert(RevenueLocation cRevenueLocation)
		{
			try
			{
				ConfigureConnection("usp_RevenueLocation_Insert", Constants.Conn);
				SetSqlParameterValue("LocationName", cRevenueLocation.LocationName);
				SetSqlParameterValue("RevenueName", cRevenueLocation.RevenueName);
				SetSqlParameterValue("Createdby", cRevenueLocation.Createdby);
				SetSqlParameterValue("CreatedbyID", cRevenueLocation.CreatedbyId);
				SetSqlParameterValue("InstitutionCode", cRevenueLocation.InstitutionCode);
				SetSqlParameterValue("MinID", cRevenueLocation.MinId);
				// The procedure parameter is MaxAppConstant, while the list procedures return the
				// same value in a column named MaxApprovedCount.
				SetSqlParameterValue("MaxAppConstant", cRevenueLocation.MaxApprovedCount);
				SetSqlParameterValue("RevenueID", cRevenueLocation.RevenueId);
				// Both are bound as null inputs first; SetOutParameterValues then runs with the
				// whole entity, and the values are read back only after execution.
				SetSqlParameterValue("ErrMsg", null);
				SetSqlParameterValue("ErrID", null);
				SetOutParameterValues(cRevenueLocation);
				// Prints the value ExecuteNonQuery returns to the console; the output parameters
				// are read only after this call has completed.
				Console.WriteLine(Db.ExecuteNonQuery(DbCmd));
				cRevenueLocation.ErrId = GetOutParameterValues<int>("ErrID");
				cRevenueLocation.ErrMsg = GetOutParameterValues<string>("ErrMsg");

			}
			catch (Exception ex)
			{
				// Any failure, including one inside ConfigureConnection, lands here, so an ErrId
				// of -1 marks a data-access exception rather than a code returned through ErrID.
				cRevenueLocation.ErrMsg = ex.Message;
				cRevenueLocation.ErrId = -1;
			}
			finally
			{
				// Nulling the shared fields means no later call can reuse this command; the next
				// method builds its own through ConfigureConnection.
				Db = null;
				DbCmd = null;
			}
			
			
			return cRevenueLocation;
		}

		/// <summary>
		/// Sends the editable fields plus LastModifiedBy and DateLastmodified; no output parameters
		/// are read, so on success ErrId and ErrMsg keep whatever the caller set and only an
		/// exception changes them.
		/// </summary>
		public RevenueLocation RevenueLocation_Update(RevenueLocation cRevenueLocation)
		{
			try
			{
				ConfigureConnection("usp_RevenueLocation_Update", Constants.Conn);
				SetSqlParameterValue("LocationID", cRevenueLocation.LocationId);
				SetSqlParameterValue("LocationName", cRevenueLocation.LocationName);
				SetSqlParameterValue("MaxAppConstant", cRevenueLocation.MaxApprovedCount);
				SetSqlParameterValue("LastModifiedBy", cRevenueLocation.LastModifiedBy);
				SetSqlParameterValue("MinID", cRevenueLocation.MinId);
				SetSqlParameterValue("InstitutionCode", cRevenueLocation.InstitutionCode);
				SetSqlParameterValue("RevenueID", cRevenueLocation.RevenueId);
				SetSqlParameterValue("DateLastmodified", cRevenueLocation.DateLastmodified);
				Db.ExecuteNonQuery(DbCmd);
			}
			catch (Exception ex)
			{
				cRevenueLocation.ErrMsg = ex.Message;
				cRevenueLocation.ErrId = -1;
			}
			finally
			{
				Db = null;
				DbCmd = null;
			}
			return cRevenueLocation;
		}
		/// <summary>
		/// Deletes by LocationId alone; the other properties of the argument are ignored, and it
		/// comes back unchanged unless an exception occurs.
		/// </summary>
		public RevenueLocation RevenueLocation_Delete(RevenueLocation cRevenueLocation)
		{
			try
			{
				ConfigureConnection("usp_RevenueLocation_Delete", Constants.Conn);
				SetSqlParameterValue("LocationID", cRevenueLocation.LocationId);
				Db.ExecuteNonQuery(DbCmd);
			}
			catch (Exception ex)
			{
				cRevenueLocation.ErrMsg = ex.Message;
				cRevenueLocation.ErrId = -1;
			}
			finally
			{
				Db = null;
				DbCmd = null;
			}
			return cRevenueLocation;
		}

		/// <summary>
		/// Filters usp_RevenueLocation_List by LocationId; the argument serves only as that filter
		/// and as the carrier for error details.
		/// </summary>
		public List<RevenueLocation> RevenueLocation_List(RevenueLocation cRevenueLocation)
		{
			List<RevenueLocation> cRevenueLocationList = null;
			try
			{
				// The list is created inside try before any database call, so the method never
				// returns null: on failure it returns the rows read so far, for example two items
				// if reading the third row throws.
				cRevenueLocationList = new List<RevenueLocation>();
				ConfigureConnection("usp_RevenueLocation_List", Constants.Conn);
				// The third argument is passed as true in every list query, unlike in the insert,
				// update and delete calls.
				SetSqlParameterValue("LocationID", cRevenueLocation.LocationId,true);
				Reader = Db.ExecuteReader(DbCmd);
				// The using block disposes the reader when the loop ends or when a row mapping
				// throws, before the catch records the error.
				using (Reader)
				{
					while (Reader.Read())
					{
						// Each GetSqlParameterValue call takes a column name and is made while
						// Reader is positioned on this row, so the mapping must stay inside the
						// loop.
						var cRevenueLocationItem = new RevenueLocation
						{
							LocationId = GetSqlParameterValue<int>("LocationID"),
							InstitutionCode = GetSqlParameterValue<int>("InstitutionCode"),
							LocationName = GetSqlParameterValue<string>("LocationName"),
							Createdby = GetSqlParameterValue<string>("Createdby"),
							CreatedbyId = GetSqlParameterValue<int>("CreatedbyID"),
							DateCreated = GetSqlParameterValue<DateTime>("DateCreated"),
							IsDeleted = GetSqlParameterValue<bool>("IsDeleted"),
							MinId = GetSqlParameterValue<int>("MinID"),
							IsApproved = GetSqlParameterValue<bool>("IsApproved"),
							MaxApprovedCount = GetSqlParameterValue<int>("MaxApprovedCount"),
							ApprovalCount = GetSqlParameterValue<int>("ApprovalCount"),
							RevenueId = GetSqlParameterValue<int>("RevenueID"),
							RevenueName = GetSqlParameterValue<string>("RevenueName")

						};
						cRevenueLocationList.Add(cRevenueLocationItem);
					}
				}
			}
			catch (Exception ex)
			{
				cRevenueLocation.ErrMsg = ex.Message;
				cRevenueLocation.ErrId = -1;
			}
			finally
			{
				Db = null;
				DbCmd = null;
			}
			return cRevenueLocationList;
		}

		/// <summary>
		/// Filters Stp_RevenueRateLocationSetup by institution, revenue and MinID, and keeps only
		/// LocationId and LocationName; every other property of the returned items stays at its
		/// default.
		/// </summary>
		public List<RevenueLocation> RevenueLocation_ListByMinsRev(RevenueLocation cRevenueLocation)
		{
			List<RevenueLocation> cRevenueLocationList = null;
			try
			{
				cRevenueLocationList = new List<RevenueLocation>();
				ConfigureConnection("Stp_RevenueRateLocationSetup", Constants.Conn);
				SetSqlParameterValue("InstitutionCode", cRevenueLocation.InstitutionCode, true);
				SetSqlParameterValue("RevenueID", cRevenueLocation.RevenueId, true);
				SetSqlParameterValue("MinID", cRevenueLocation.MinId, true);
				Reader = Db.ExecuteReader(DbCmd);
				using (Reader)
				{
					while (Reader.Read())
					{
						var cRevenueLocationItem = new RevenueLocation
						{
							LocationId = GetSqlParameterValue<int>("LocationID"),
							LocationName = GetSqlParameterValue<string>("LocationName")
						};
						cRevenueLocationList.Add(cRevenueLocationItem);
					}
				}
			}
			catch (Exception ex)
			{
				cRevenueLocation.ErrMsg = ex.Message;
				cRevenueLocation.ErrId = -1;
			}
			finally
			{
				Db = null;
				DbCmd = null;
			}
			return cRevenueLocationList;
		}



		/// <summary>
		/// Returns only RevenueId and RevenueName per row for one MinId, so the items describe
		/// revenues rather than locations.
		/// </summary>
		public List<RevenueLocation> RevenueLocation_ListByMinistry(RevenueLocation cRevenueLocation)
		{
			List<RevenueLocation> cRevenueLocationList = null;
			try
			{
				cRevenueLocationList = new List<RevenueLocation>();
				ConfigureConnection("usp_RevenueLocation_ListByMinistry", Constants.Conn);
				SetSqlParameterValue("MinID", cRevenueLocation.MinId, true);
				Reader = Db.ExecuteReader(DbCmd);
				using (Reader)
				{
					while (Reader.Read())
					{
						var cRevenueLocationItem = new RevenueLocation
						{
						
						RevenueId = GetSqlParameterValue<int>("RevenueID"),
							RevenueName = GetSqlParameterValue<string>("RevenueName")

						};
						cRevenueLocationList.Add(cRevenueLocationItem);
					}
				}
			}
			catch (Exception ex)
			{
				cRevenueLocation.ErrMsg = ex.Message;
				cRevenueLocation.ErrId = -1;
			}
			finally
			{
				Db = null;
				DbCmd = null;
			}
			return cRevenueLocationList;
		}




		/// <summary>
		/// Gives the same two-column result as RevenueLocation_ListByMinistry, but the procedure is
		/// also filtered by InstitutionCode.
		/// </summary>
		public List<RevenueLocation> RevenueLocation_ListByMinistrySetup(RevenueLocation cRevenueLocation)
		{
			List<RevenueLocation> cRevenueLocationList = null;
			try
			{
				cRevenueLocationList = new List<RevenueLocation>();
				ConfigureConnection("usp_RevenueLocation_ListByMinistrySetup", Constants.Conn);
				SetSqlParameterValue("InstitutionCode", cRevenueLocation.InstitutionCode, true);
				SetSqlParameterValue("MinID", cRevenueLocation.MinId, true);
				Reader = Db.ExecuteReader(DbCmd);
				using (Reader)
				{
					while (Reader.Read())
					{
						var cRevenueLocationItem = new RevenueLocation
						{
						RevenueId = GetSqlParameterValue<int>("RevenueID"),
							
						RevenueName = GetSqlParameterValue<string>("RevenueName")
						

						};
						cRevenueLocationList.Add(cRevenueLocationItem);
					}
				}
			}
			catch (Exception ex)
			{
				cRevenueLocation.ErrMsg = ex.Message;
				cRevenueLocation.ErrId = -1;
			}
			finally
			{
				Db = null;
				DbCmd = null;
			}
			return cRevenueLocationList;
		}

		/// <summary>
		/// Takes the same InstitutionCode and MinID filters and maps the same two columns as
		/// RevenueLocation_ListByMinistrySetup; only the procedure name differs.
		/// </summary>
		public List<RevenueLocation> RevenueLocation_ListByMinByInstuSetup(RevenueLocation cRevenueLocation)
		{
			List<RevenueLocation> cRevenueLocationList = null;
			try
			{
				cRevenueLocationList = new List<RevenueLocation>();
				ConfigureConnection("usp_RevenueLocation_ListByMinByInstuSetup", Constants.Conn);
				SetSqlParameterValue("InstitutionCode", cRevenueLocation.InstitutionCode, true);
				SetSqlParameterValue("MinID", cRevenueLocation.MinId, true);
				Reader = Db.ExecuteReader(DbCmd);
				using (Reader)
				{
					while (Reader.Read())
					{
						var cRevenueLocationItem = new RevenueLocation
						{
							RevenueId = GetSqlParameterValue<int>("RevenueID"),

							RevenueName = GetSqlParameterValue<string>("RevenueName")


						};
						cRevenueLocationList.Add(cRevenueLocationItem);
					}
				}
			}
			catch (Exception ex)
			{
				cRevenueLocation.ErrMsg = ex.Message;
				cRevenueLocation.ErrId = -1;
			}
			finally
			{
				Db = null;
				DbCmd = null;
			}
			return cRevenueLocationList;
		}

		/// <summary>
		/// Filters by InstitutionCode alone and fills only MinId and MinName for each row, leaving
		/// every location and revenue property at its default.
		/// </summary>
		public List<RevenueLocation> RevenueLocation_ListByInstuSetup(RevenueLocation cRevenueLocation)
		{
			List<RevenueLocation> cRevenueLocationList = null;
			try
			{
				cRevenueLocationList = new List<RevenueLocation>();
				ConfigureConnection("usp_RevenueLocation_ListByInstuSetup", Constants.Conn);
				SetSqlParameterValue("InstitutionCode", cRevenueLocation.InstitutionCode, true);
				Reader = Db.ExecuteReader(DbCmd);
				using (Reader)
				{
					while (Reader.Read())
					{
						var cRevenueLocationItem = new RevenueLocation
						{
							MinId = GetSqlParameterValue<int>("MinID"),

							MinName = GetSqlParameterValue<string>("MinName")


						};
						cRevenueLocationList.Add(cRevenueLocationItem);
					}
				}
			}
			catch (Exception ex)
			{
				cRevenueLocation.ErrMsg = ex.Message;
				cRevenueLocation.ErrId = -1;
			}
			finally
			{
				Db = null;
				DbCmd = null;
			}
			return cRevenueLocationList;
		}


		/// <summary>
		/// Adds the caller's userId to the InstitutionCode and MinID filters and maps the full set
		/// of location columns except InstitutionCode, which stays at its default.
		/// </summary>
		public List<RevenueLocation> RevenueLocation_ListApproval(RevenueLocation cRevenueLocation, int userId)
		{
			List<RevenueLocation> cRevenueLocationList = null;
			try
			{
				cRevenueLocationList = new List<RevenueLocation>();
				ConfigureConnection("usp_RevenueLocationApproval", Constants.Conn);
				SetSqlParameterValue("InstitutionCode", cRevenueLocation.InstitutionCode, true);
				SetSqlParameterValue("MinID", cRevenueLocation.MinId, true);
				SetSqlParameterValue("UserID", userId, true);
				Reader = Db.ExecuteReader(DbCmd);
				using (Reader)
				{
					while (Reader.Read())
					{
						var cRevenueLocationItem = new RevenueLocation
						{
							LocationId = GetSqlParameterValue<int>("LocationID"),
							LocationName = GetSqlParameterValue<string>("LocationName"),
							Createdby = GetSqlParameterValue<string>("Createdby"),
							CreatedbyId = GetSqlParameterValue<int>("CreatedbyID"),
							DateCreated = GetSqlParameterValue<DateTime>("DateCreated"),
							IsDeleted = GetSqlParameterValue<bool>("IsDeleted"),
							MinId = GetSqlParameterValue<int>("MinID"),
							IsApproved = GetSqlParameterValue<bool>("IsApproved"),
							MaxApprovedCount = GetSqlParameterValue<int>("MaxApprovedCount"),
							ApprovalCount = GetSqlParameterValue<int>("ApprovalCount"),
							RevenueId = GetSqlParameterValue<int>("RevenueID"),
							RevenueName = GetSqlParameterValue<string>("RevenueName")

						};
						cRevenueLocationList.Add(cRevenueLocationItem);
					}
				}
			}
			catch (Exception ex)
			{
				cRevenueLocation.ErrMsg = ex.Message;
				cRevenueLocation.ErrId = -1;
			}
			finally
			{
				Db = null;
				DbCmd = null;
			}
			return cRevenueLocationList;
		}

		/// <summary>
		/// Runs usp_RevenueLocationApproval with the same three parameters and the same column
		/// mapping as RevenueLocation_ListApproval, so for equal inputs both methods return the
		/// same rows.
		/// </summary>
		public List<RevenueLocation> RevenueLocation_ListDisApproval(RevenueLocation cRevenueLocation, int userId)
		{
			List<RevenueLocation> cRevenueLocationList = null;
			try
			{
				cRevenueLocationList = new List<RevenueLocation>();
				ConfigureConnection("usp_RevenueLocationApproval", Constants.Conn);
				SetSqlParameterValue("InstitutionCode", cRevenueLocation.InstitutionCode, true);
				SetSqlParameterValue("MinID", cRevenueLocation.MinId, true);
				SetSqlParameterValue("UserID", userId, true);
				Reader = Db.ExecuteReader(DbCmd);
				using (Reader)
				{
					while (Reader.Read())
					{
						var cRevenueLocationItem = new RevenueLocation
						{
							LocationId = GetSqlParameterValue<int>("LocationID"),
							LocationName = GetSqlParameterValue<string>("LocationName"),
							Createdby = GetSqlParameterValue<string>("Createdby"),
							CreatedbyId = GetSqlParameterValue<int>("CreatedbyID"),
							DateCreated = GetSqlParameterValue<DateTime>("DateCreated"),
							IsDeleted = GetSqlParameterValue<bool>("IsDeleted"),
							MinId = GetSqlParameterValue<int>("MinID"),
							IsApproved = GetSqlParameterValue<bool>("IsApproved"),
							MaxApprovedCount = GetSqlParameterValue<int>("MaxApprovedCount"),
							ApprovalCount = GetSqlParameterValue<int>("ApprovalCount"),
							RevenueId = GetSqlParameterValue<int>("RevenueID"),
							RevenueName = GetSqlParameterValue<string>("RevenueName")

						};
						cRevenueLocationList.Add(cRevenueLocationItem);
					}
				}
			}
			catch (Exception ex)
			{
				cRevenueLocation.ErrMsg = ex.Message;
				cRevenueLocation.ErrId = -1;
			}
			finally
			{
				Db = null;
				DbCmd = null;
			}
			return cRevenueLocationList;
		}
	}
}
