/*
 * Shows parent-mapped ministries and, for a chosen revenue, the child mappings returned by
 * BindParentChildMapMinistry in a repeater. The login check runs on every request, postbacks
 * included. Static WebMethods return a ministry's revenues as ListItems, a form client script can
 * request. The revenue-change handler calls one of them directly to rebuild the revenue list after
 * a postback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using Zaldetor.Core.Entity;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using ConsolidatedBillingSystem.Serivces;
using Zaldetor.DataAccess.Entity;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class MapRevenueWithAgencyNewPage : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            var mClass = new MessageClass();
            if (string.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
            {
                Response.Redirect("~/AccessDenied");
                return;
            }

            if (!IsPostBack)
                mClass = BindParentMapMinistry();
            // The label is hidden on every request. It is shown again only when
            // DdlRevName_OnSelectedIndexChanged finds mapping rows.
            LbldispalyName.Visible = false;
        }

        private MessageClass BindParentMapMinistry()
        {
            var mClass = new MessageClass();
            var command = new SqlCommand("[SelectParentMapMinistry]")
            {
                CommandType = CommandType.StoredProcedure
            };

            command.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));

            var theDataTable = DbUtils.SqlSelect(command);
            Console.WriteLine(theDataTable);
            if (theDataTable.Rows.Count > 0)
            {
                Ddlmda.DataSource = theDataTable;
                Ddlmda.DataTextField = "MinName";
                Ddlmda.DataValueField = "MinID";
                Ddlmda.DataBind();
                Ddlmda.Items.Insert(0, "-- Select Ministry Name --");
                // The revenue list gets only a placeholder here. Its real items come from
                // BindParentMapRevenue once a ministry is known.
                DdlRevName.Items.Insert(0, new ListItem("-- Select Revenue Name --"));
            }

            return mClass;
        }

        [WebMethod]
        public static List<ListItem> BindParentMapRevenue(int selectedValue)
        {
            // The static method works on DbConnection.Con, a member of the DbConnection class
            // rather than of a page instance. CheckConnection is called before the Open and again
            // after the reader closes.
            DbConnection.CheckConnection();

            var cmd = new SqlCommand("SelectChildMapMinistry", DbConnection.Con);
            var tbllist = new List<ListItem>();
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@MinID", selectedValue);
            cmd.Connection = DbConnection.Con;
            DbConnection.Con.Open();
            using (var rdr = cmd.ExecuteReader())
            {
                while (rdr.Read())
                    tbllist.Add(new ListItem
                    {
                        Value = rdr["RevenueID"].ToString(),
                        Text = rdr["RevenueName"].ToString()
                    });
            }

            DbConnection.CheckConnection();

            return tbllist;
        }

        protected void DdlRevName_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // The raw posted values are read from the form, so a value posted by the browser is
            // seen even if it is not among the list's server-side items. The revenue list's value
            // goes to SelectedMinistryID and the ministry list's value to SelectedRevMinID.
            var SelectedMinistryID = Request.Form[DdlRevName.UniqueID];
            var SelectedRevMinID = Request.Form[Ddlmda.UniqueID];

            var mClass = new MessageClass();

            var command = new SqlCommand("[BindParentChildMapMinistry]")
            {
                CommandType = CommandType.StoredProcedure
            };

            int ministryId, revMinId;
            // If either value is not an integer, for example a placeholder, the handler returns
            // without touching the page.
            if (!int.TryParse(SelectedMinistryID, out ministryId) || !int.TryParse(SelectedRevMinID, out revMinId))
                return;

            command.Parameters.AddWithValue("@RevParMapID", ministryId);
            var theDataTable = DbUtils.SqlSelect(command);

            Session["MdaSelectedValue"] = revMinId;
            Session["RevenueSelectedValue"] = ministryId;

            if (theDataTable.Rows.Count > 0)
            {
                rptBindRevenueListRepeater.DataSource = theDataTable;
                rptBindRevenueListRepeater.DataBind();

                // Both lists are rebuilt. Clearing DdlRevName first stops BindParentMapMinistry's
                // placeholder from stacking on old items. The ministry selection is then restored
                // from session, and that ministry's revenues are appended.
                DdlRevName.Items.Clear();
                BindParentMapMinistry();

                Ddlmda.SelectedValue = Convert.ToInt32(Session["MdaSelectedValue"]).ToString();
                DdlRevName.Items.AddRange(BindParentMapRevenue(revMinId).ToArray());
                LbldispalyName.Visible = true;
            }
        }

        protected void BtnAddNew_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/AgencyRevMapDetails");
        }

        [WebMethod]
        public static ArrayList BindParentMapRevenue1(int selectedValue)
        {
            var list = new ArrayList();
            DbConnection.CheckConnection();
            var cmd = new SqlCommand("SelectChildMapMinistry", DbConnection.Con)
            {
                CommandType = CommandType.StoredProcedure
            };

            cmd.Parameters.AddWithValue("@MinID", selectedValue);

            cmd.Connection = DbConnection.Con;
            DbConnection.Con.Open();
            var reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                // The two-argument ListItem constructor takes the text first and the value second.
                list.Add(new ListItem(reader["RevenueName"].ToString(), reader["RevenueID"].ToString()));
            }

            DbConnection.CheckConnection();
            return list;
        }


        private void PopulateDropDownList(ArrayList list, DropDownList ddl)
        {
            ddl.DataSource = list;
            // "Text" and "Value" are the ListItem property names, so this binds the ArrayList
            // items returned by BindParentMapRevenue1.
            ddl.DataTextField = "Text";
            ddl.DataValueField = "Value";
            ddl.DataBind();
        }

        [WebMethod]
        public static List<MapParentRevenue> BindRepeater(int selectedValue)
        {
            var strConnString = ConfigurationManager.ConnectionStrings["ConStr"].ConnectionString;

            using (var con = new SqlConnection(strConnString))
            {
                using (var cmd = new SqlCommand("BindParentChildMapMinistry", con))
                {
                    var maplist = new List<MapParentRevenue>();
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@RevenueID", selectedValue);
                    cmd.Connection = con;
                    con.Open();
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read()) maplist.Add(new MapParentRevenue());
                    }

                    con.Close();

                    return maplist;
                }
            }
        }
    }
}
