/*
 * Builds a JSON string in the DataTables server-side shape (draw, recordsTotal, recordsFiltered,
 * data) from defaulter summary records read from the remote service. The method returns the JSON
 * only when records come back; otherwise it returns null. On an exception it redirects to
 * ~/Issues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Net.Http;
using System.Data.SqlClient;
using System.Web.Http.Results;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using ConsolidatedBillingSystem.Models;
using System.Net.NetworkInformation;
using Zaldetor.DataAccess.Utils;
using ConsolidatedBillingSystem.MDAServicePusher;
using Zaldetor.Core.Entity;
using Newtonsoft.Json;
using Serilog;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class DtServerSide : System.Web.UI.Page
    {

        #region

        public class Harmonized
        {


            public string AssReposRefNo { get; set; }
            public string AgentUtin { get; set; }
            public string CategoryType { get; set; }
            public string CategoryName { get; set; }



        }
        #endregion

        #region

        protected void Page_Load(object sender, EventArgs e)
        {

        }
        #endregion

        #region
        /// <summary>
        /// Queries DisplayDefaulterAssesHarmSummary with the fixed values 10, 2019 and 0 for the
        /// agency, year and institution segments.
        /// </summary>
        public string BindAllPayerClearanceServerSide()
        {

            bool isError = false;

            try
            {

                var cMbsTemp = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var minValue = Convert.ToInt32(10);
                var institutionCode = Convert.ToInt32(0);
                var year = Convert.ToInt32(2019);


                var Value = cMbsTemp.GetRemoteService<List<HarmonizedDl>>("api/DisplayDefaulterAssesHarmSummary/" + minValue + "/" + year + "/" + institutionCode, null);

                List<HarmonizedDl> harmData = new List<HarmonizedDl>();


                // If the service returns null, reading Count throws, and the catch turns that into
                // a redirect.
                if (Value.Count > 0)
                {

                    var sumOut = Value.Sum(x => x.OutStandingLiabilities);
                    var sumPaid = Value.Sum(x => x.AmountPaid);
                    var sumTotal = Value.Sum(x => x.TotalLiabilities);

                    var paidCount = Value.Count;


                    // The first record's AgentName is kept in session under clearanceAgentName for
                    // other requests to read.
                    var agencyName = Value.First().AgentName;
                    Session["clearanceAgentName"] = agencyName;

                    var Person = new List<List<string>>();

                    // Each row is five strings in column order: the literal "0", agent name,
                    // total, paid and outstanding. For example, agent A with 100 total, 40 paid
                    // and 60 outstanding gives ["0","A","100","40","60"].
                    foreach (var r in Value)
                    {
                        var person = r.TotalLiabilities;


                        var priceObject = new List<string>();
                        priceObject.Add("0");
                        priceObject.Add(r.AgentName);
                        priceObject.Add(person.ToString());


                        priceObject.Add(r.AmountPaid.ToString());
                        priceObject.Add(r.OutStandingLiabilities.ToString());
                        Person.Add(priceObject);
                    }
                    // draw is fixed at 1, and both record counts equal the list length because no
                    // filtering is applied.
                    var jsonResult = new
                    {
                        draw = 1,
                        recordsTotal = paidCount,
                        recordsFiltered = paidCount,
                        data = Person
                    };

                    string json = JsonConvert.SerializeObject(jsonResult);
                    return json;






                }


            }
            catch (Exception ex)
            {
                // Here the exception goes only to the console; it is not written to the Logs
                // table.
                Console.WriteLine(ex);

                isError = true;

            }
            if (isError)
            {
                Response.Redirect("~/Issues");
            }

            // Reached when the service returns an empty list, and after a redirect only if that
            // redirect does not end the response.
            return null;
        }

        #endregion







    }

}
