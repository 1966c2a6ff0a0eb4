/*
 * Wraps the RevenueMode stored procedures: a combined insert-or-update, a delete and a list. Each
 * method configures the connection, binds its parameters and executes through the Db and DbCmd
 * fields inherited from DaBaseClass, then nulls them in finally. Exceptions are caught, and the
 * message is stored as ErrMsg with ErrId set to -1 on the object passed in.
 */
using System;
using System.Collections.Generic;
using Zaldetor.Core.Common;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Utils;

namespace Zaldetor.DataAccess.Entity
{
	public class DaRevenueMode:DaBaseClass
	{
		/// <summary>
		/// One procedure handles both cases from RevenueModeId and RevenueModeName; no output is
		/// read back, so the returned object is the argument, changed only on failure.
		/// </summary>
		public RevenueMode RevenueMode_InsertOrUpdate(RevenueMode cRevenueMode)
		{
			try
			{
				ConfigureConnection("usp_RevenueMode_InsertOrUpdate", Constants.Conn);
				SetSqlParameterValue("RevenueModeID", cRevenueMode.RevenueModeId);
				SetSqlParameterValue("RevenueModeName", cRevenueMode.RevenueModeName);
				Db.ExecuteNonQuery(DbCmd);
			}
			catch (Exception ex)
			{
				cRevenueMode.ErrMsg = ex.Message;
				cRevenueMode.ErrId = -1;
			}
			finally
			{
				Db = null;
				DbCmd = null;
			}
			return cRevenueMode;
		}
		public RevenueMode RevenueMode_Delete(RevenueMode cRevenueMode)
		{
			try
			{
				ConfigureConnection("usp_RevenueMode_Delete", Constants.Conn);
				SetSqlParameterValue("RevenueModeID", cRevenueMode.RevenueModeId);
				Db.ExecuteNonQuery(DbCmd);
			}
			catch (Exception ex)
			{
				cRevenueMode.ErrMsg = ex.Message;
				cRevenueMode.ErrId = -1;
			}
			finally
			{
				Db = null;
				DbCmd = null;
			}
			return cRevenueMode;
		}	

		public List<RevenueMode> RevenueMode_List(RevenueMode cRevenueMode)
		{
			List<RevenueMode> cRevenueModeList = null;
			try
			{
				// The list is created before the database call, so a failure returns an empty or
				// partial list, never null.
				cRevenueModeList = new List<RevenueMode>();
				ConfigureConnection("usp_RevenueMode_List", Constants.Conn);
				SetSqlParameterValue("RevenueModeID", cRevenueMode.RevenueModeId,true);
				Reader = Db.ExecuteReader(DbCmd);
				using (Reader)
				{
					while (Reader.Read())
					{
						var cRevenueModeItem = new RevenueMode
						{
							RevenueModeId = GetSqlParameterValue<int>("RevenueModeID"),
							RevenueModeName = GetSqlParameterValue<string>("RevenueModeName")
							
						};
						cRevenueModeList.Add(cRevenueModeItem);
					}
				}
			}
			catch (Exception ex)
			{
				cRevenueMode.ErrMsg = ex.Message;
				cRevenueMode.ErrId = -1;
			}
			finally
			{
				Db = null;
				DbCmd = null;
			}
			return cRevenueModeList;
		}
	}
}
