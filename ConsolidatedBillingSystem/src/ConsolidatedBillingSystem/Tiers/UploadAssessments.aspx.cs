/*
 * Uploads an Excel workbook of assessment items, previews its rows and posts each item to a remote
 * assessment API. btnsave_OnClick calls Uploaddocs, which saves the file under ~/Uploadfile and
 * reads the first sheet through OLE DB. It rejects the sheet if any row's first cell is empty, and
 * otherwise binds the rows and keeps the table in ViewState under "SetupPayer_DB". On a later
 * postback, btnupload_OnClick calls PushAssessment. That method turns the ViewState table into
 * AssessmentItemsDl objects through Sendassonline and posts them one at a time. The upload
 * therefore has to come first; without the stored table the push sends nothing.
 */
using ConsolidatedBillingSystem.ErrorLog;
using System;
using System.Web;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Configuration;
using System.IO;
using System.Linq.Expressions;
using System.Net.Http;
using System.Web.UI;
using System.Web.UI.WebControls;
using Zaldetor.Core.Entity;
using ConsolidatedBillingSystem.MDAServicePusher;
using Hangfire;
using Newtonsoft.Json;
using Zaldetor.DataAccess.Entity;
using Zaldetor.Core;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class UploadAssessments : System.Web.UI.Page
    {
        /// <summary>
        /// Set by ExcelConn and used by InsertExcelRecords. It is created per call and is not
        /// opened when it is created.
        /// </summary>
        OleDbConnection _econ;
        /// <summary>
        /// Set only by Connection(). Sendassonline's finally block closes it if it is still open.
        /// </summary>
        SqlConnection _con;
        string _constr, _query, _sqlconn;
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        // THE OLEDB CONNECTIVITY MODEL

        private void ExcelConn(string filePath)
        {
            // With HDR=YES, the provider treats the first sheet row as column names, so the query
            // can select columns by their header text.
            _constr = String.Concat(
                "Provider=Microsoft.ACE.OLEDB.12.0;Data Source="
                 , filePath
                 , ";Extended Properties=\"Excel 12.0 Xml;HDR=YES;\"");
            _econ = new OleDbConnection(_constr);

        }

        // THE SQLCLIENT CONNECTIVITY MODEL

        private void Connection()
        {
            // Reads the "ConStr" entry from configuration. If that entry is missing, the indexer
            // returns null and reading ConnectionString throws.
            _sqlconn = ConfigurationManager.ConnectionStrings["ConStr"].ConnectionString;
            _con = new SqlConnection(_sqlconn);
        }

        // BULK INSERT CODE

        private void InsertExcelRecords(string filePath)
        {
            // OleDB Connection
            ExcelConn(filePath);

            // Query String
            _query = string.Format("Select [LevyName],[RevenueCode],[RevenueName],[ItemRefNo],[MinCode],[MinName],[AssessAmount],[UnpaidLiabilities],[TaxYear],[AgentUTIN],[AgentName],[PresentAddress],[MerchantCode] FROM [{0}]", "Sheet1$");

            // Command Attached to Query
            OleDbCommand myCommand = new OleDbCommand(_query, _econ);

            // Executing the Query
            _econ.Close();
            ;
            _econ.Open();
            var ds = new DataSet();

            // Fill opens _econ itself when it is closed and closes it again afterwards. The read
            // therefore does not depend on the connection state left by the lines above.
            OleDbDataAdapter myDataAdapter = new OleDbDataAdapter(_query, _econ);
            _econ.Close();
            myDataAdapter.Fill(ds);
            // The Table from Dataset to insert
            DataTable dt = ds.Tables[0];

            // SqlBulkCopy DB Connection
            Connection();
            // SqlBulkCopy needs an open connection for WriteToServer, which is why _con is opened
            // just before the write and closed after it.
            SqlBulkCopy sqlBulk = new SqlBulkCopy(_con)
            {
                DestinationTableName = "Assessment_Items" //Your Sql Server Table Name
            };

            // Adding Columns to SqlBulkCopy

            sqlBulk.ColumnMappings.Add("Name", "Name");
            sqlBulk.ColumnMappings.Add("City", "City");
            sqlBulk.ColumnMappings.Add("Address", "Address");
            sqlBulk.ColumnMappings.Add("Designation", "Designation");

            _con.Open();

            // Insert Bulk Records into Sql Server Table
            sqlBulk.WriteToServer(dt);
            _con.Close();

        }

        protected void Uploaddocs()
        {
            OleDbConnection con = null;
            try
            {
                string FilePath;
                string ConStr = "";

                // With no file chosen, FileName is empty and the extension is an empty string, not
                // null, so the code falls into the non-Excel branch below.
                string fileExt = System.IO.Path.GetExtension(FileUpload.FileName);

                if (fileExt != null)
                {
                    string ext = fileExt.ToLower();
                    string fileName = Path.GetFileName(FileUpload.FileName);
                    // Only the file name is kept, so a later upload with the same name overwrites
                    // the earlier file.
                    FilePath = Server.MapPath("~/Uploadfile/" + fileName);
                    // Only .xls and .xlsx files are saved to disk and announced. The two branches
                    // below then pick the Jet provider for .xls and the ACE provider for .xlsx.
                    if (ext.Trim() == ".xls" || ext.Trim() == ".xlsx")
                    {
                        FileUpload.SaveAs(FilePath);
                        LblMsg.Text = FileUpload.FileName + "'s Data showing in the grid below ";
                        LblMsg.Visible = true;
                    }
                    //Connection String to Excel Workbook
                    if (ext.Trim() == ".xls")
                    {
                        ConStr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + FilePath + ";Extended Properties=\"Excel 8.0;HDR=Yes;IMEX=2\"";
                    }
                    else if (ext.Trim() == ".xlsx")
                    {
                        ConStr = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + FilePath + ";Extended Properties=\"Excel 12.0;HDR=Yes;IMEX=2\"";
                    }
                    else if (ext.ToLower() != ".xls" && ext.ToLower() != ".xlsx")
                    {
                        // ConStr stays empty in this case, so opening the connection below throws
                        // and the catch block logs the exception.
                        LblMsg.Text = "File should be in Excel Format, please check and try again";
                        LblMsg.Visible = true;
                    }
                }


                //Create a new Excel Connection
                con = new OleDbConnection(ConStr);
                // The first table in the schema list is taken as the sheet to read. An empty list
                // makes Rows[0] throw, which is caught below.
                con.Open();
                //Get sheet names from Excel workbook
                var dbSchema = con.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                if (dbSchema != null)
                {
                    string sheet = dbSchema.Rows[0]["TABLE_NAME"].ToString();
                    con.Close();

                    //Run the Select Query
                    var sql = "SELECT * FROM [" + sheet + "]";
                    // The connection was closed right after the schema read, so it is reopened
                    // before the select.
                    if (con.State == ConnectionState.Closed)
                    {
                        con.Open();
                    }

                    OleDbCommand oleDbCommand = new OleDbCommand(sql, con);
                    OleDbDataAdapter adp = new OleDbDataAdapter(oleDbCommand);
                    var dsa = new DataSet();
                    adp.Fill(dsa);

                    // Avoid Empty Sheet Row 


                    DataTable dt = dsa.Tables[0];
                    // Only the first column of each row is checked. Row index i is zero-based
                    // below the header, so adding 2 gives the spreadsheet row: i = 0 is reported
                    // as row 2.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        var getCity = dt.Rows[i][0];
                        if (getCity.ToString() == "")
                        {
                            var rownum = i + 2;
                            ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "InvalidArgs", "alert('Please enter Employee ID in row " + rownum + "');", true);

                            // Returning here skips binding and the ViewState assignment, so a
                            // later push sends nothing. The finally block still closes the
                            // connection.
                            return;
                        }
                    }

                    //Bind Data to Repeater

                    ViewState["SetupPayer_DB"] = dt;
                    Repeater1.DataSource = dsa.Tables[0];
                }
                Repeater1.DataBind();


                //Get the DataTable from DataSet
                var dt1 = Repeater1.DataSource as DataTable;
                if (dt1 != null)
                {
                    var total = dt1.Rows.Count;

                    // The content block is shown only when more than two rows were read. For
                    // example, three rows set display:block, and two rows set display:none.
                    if (total > 2)
                    {
                        divContent.Attributes["style"] = "display:block";

                    }
                    else
                    {
                        divContent.Attributes["style"] = "display:none";
                    }

                }

                con.Close();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // Hangfire evaluates the job's arguments at the time of enqueueing, during the
                // request, so HttpContext.Current is still available to supply the URL that is
                // mailed with the exception.
                BackgroundJob.Enqueue(() => ExceptionLogging.SendErrorTomail(ex, HttpContext.Current.Request.Url.ToString()));
            }
            finally
            {
                con?.Close();
            }
        }


        /// <summary>
        /// Copies each ViewState row into an AssessmentItemsDl, setting a property only when its
        /// cell is not DBNull, so empty cells keep the object's defaults. If ViewState holds no
        /// table, the result is an empty list. A column missing from the table, or a value that
        /// will not convert, throws; the message is written to the console and the exception is
        /// rethrown.
        /// </summary>
        private List<AssessmentItemsDl> Sendassonline()
        {
            var myassList = new List<AssessmentItemsDl>();
            try
            {
                if (ViewState["SetupPayer_DB"] != null)
                {
                    var data = (DataTable)ViewState["SetupPayer_DB"];
                    foreach (DataRow x in data.Rows)
                    {
                        var singleItem = new AssessmentItemsDl();

                        if (!Convert.IsDBNull(x["LevyName"]))
                        {
                            singleItem.LevyName = Convert.ToString(x["LevyName"]);

                        }

                        if (!Convert.IsDBNull(x["RevenueCode"]))
                        {
                            singleItem.RevenueCode = Convert.ToString(x["RevenueCode"]);

                        }


                        if (!Convert.IsDBNull(x["RevenueName"]))
                        {
                            singleItem.RevenueName = Convert.ToString(x["RevenueName"]);
                        }

                        if (!Convert.IsDBNull(x["RevenueRefNo"]))
                        {
                            singleItem.ItemRefNo = Convert.ToString(x["RevenueRefNo"]);

                        }

                        if (!Convert.IsDBNull(x["MinistryCode"]))
                        {
                            singleItem.MinCode = Convert.ToString(x["MinistryCode"]);

                        }

                        if (!Convert.IsDBNull(x["MinName"]))
                        {
                            singleItem.MinName = Convert.ToString(x["MinName"]);
                        }

                        if (!Convert.IsDBNull(x["Amount"]))
                        {
                            singleItem.AssessAmount = Convert.ToDouble(x["Amount"]);

                        }

                        if (!Convert.IsDBNull(x["UnpaidLiabilities"]))
                        {
                            singleItem.UnpaidLiabilities = Convert.ToDouble(x["UnpaidLiabilities"]);
                        }

                        if (!Convert.IsDBNull(x["Total_Liabilities"]))
                        {
                            singleItem.TotalLiabilities = Convert.ToDouble(x["Total_Liabilities"]);
                        }

                        if (!Convert.IsDBNull(x["AmountPaid"]))
                        {
                            singleItem.AmountPaid = Convert.ToDouble(x["AmountPaid"]);
                        }

                        if (!Convert.IsDBNull(x["TaxYear"]))
                        {
                            singleItem.TaxYear = Convert.ToString(x["TaxYear"]);
                        }

                        if (!Convert.IsDBNull(x["AgentUTIN"]))
                        {
                            singleItem.AgentUtin = Convert.ToString(x["AgentUTIN"]);
                        }

                        if (!Convert.IsDBNull(x["AgentName"]))
                        {
                            singleItem.AgentName = Convert.ToString(x["AgentName"]);
                        }

                        if (!Convert.IsDBNull(x["PresentAddress"]))
                        {
                            singleItem.PresentAddress = Convert.ToString(x["PresentAddress"]);
                        }

                        if (!Convert.IsDBNull(x["InstitutionCode"]))
                        {
                            singleItem.MerchantCode = Convert.ToString(x["InstitutionCode"]);
                        }

                        if (!Convert.IsDBNull(x["DateCreated"]))
                        {
                            singleItem.DateCreated = Convert.ToDateTime(x["DateCreated"]);

                        }

                        if (!Convert.IsDBNull(x["Createdby"]))
                        {
                            singleItem.Createdby = Convert.ToString(x["Createdby"]);
                        }
                      
                        if (!Convert.IsDBNull(x["ReversalComment"]))
                        {
                            singleItem.ReversalComment = Convert.ToString(x["ReversalComment"]);
                        }

                        if (!Convert.IsDBNull(x["IsDeleted"]))
                        {
                            singleItem.IsDeleted = Convert.ToBoolean(x["IsDeleted"]);
                        }

                        if (!Convert.IsDBNull(x["LastModifiedBy"]))
                        {
                            singleItem.DeletedBy = Convert.ToString(x["LastModifiedBy"]);

                        }

                        if (!Convert.IsDBNull(x["DateLastmodified"]))
                        {
                            singleItem.DateDeleted = Convert.ToDateTime(x["DateLastmodified"]);

                        }

                        myassList.Add(singleItem);


                    }

                }



            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }

            finally
            {
                // _con is set only by Connection(), so on this path it is usually null and nothing
                // is closed.
                if (_con != null && _con.State != ConnectionState.Closed)
                { _con.Close(); }


            }
            Response.Write(myassList);
            return myassList;
        }


        /// <summary>
        /// Posts each item to api/Assessment at the configured web URL. The call blocks on each
        /// response in turn.
        /// </summary>
        public void PushAssessment()
        {
            var getList = Sendassonline();



            var httpServiceWrapper =
                new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);

            foreach (var val in getList)
            {
                // The JSON text goes only to the console. The object itself is what is passed to
                // the post.
                var value = JsonConvert.SerializeObject(val);
                Console.WriteLine(value);
                var response = httpServiceWrapper.PostToRemoteService<AssessmentItemsDl>("api/Assessment", val);

                // An item counts as uploaded only when the HTTP status is a success and the
                // returned MessageClass reports IsSuccessful. The first failure throws and stops
                // the loop, and items posted before it stay posted.
                if (response.IsSuccessStatusCode)
                {
                    var mres = response.Content.ReadAsAsync<MessageClass>().Result;

                    if (mres == null || !mres.IsSuccessful)
                        throw new Exception("Assessment upload not successful - " + mres?.StatusMessage);
                }
                else
                    throw new Exception("Assessment upload not successful - " + response.StatusCode);
            }



        }

        protected void btnupload_OnClick(object sender, EventArgs e)
        {

            // There is no catch here, so any exception from the push propagates out of the click
            // handler.
            PushAssessment();
        }

        protected void btnsave_OnClick(object sender, EventArgs e)
        {
            Uploaddocs();

        }



        protected void Btnreset_OnClick(object sender, EventArgs e)
        {
            // The redirect starts a fresh GET request, which discards the ViewState table and the
            // previewed rows.
            Response.Redirect("~/Upload");

        }
    }
}
