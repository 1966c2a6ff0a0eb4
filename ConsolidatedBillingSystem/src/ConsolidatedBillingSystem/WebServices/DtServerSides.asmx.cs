/*
 * Serves a harmonized-assessment summary to browser scripts as JSON through two session-enabled
 * GET script methods. Both get their rows from a private helper that calls the remote service at
 * ZaldetorWebUrl with a fixed path; when rows come back, the helper stores the first row's
 * AgentName in Session["clearanceAgentName"]. GetTableData reshapes each row into five strings
 * under draw, recordsTotal, recordsFiltered and data. GetTableDatas writes the raw row objects
 * straight to the response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.Script.Serialization;
using System.Web.Http;
using Zaldetor.Core.Entity;
using Newtonsoft.Json;
using System.Web.Script.Services;
using System.Web.SessionState;
using ConsolidatedBillingSystem.MDAServicePusher;
using ConsolidatedBillingSystem.ErrorLog;

namespace ConsolidatedBillingSystem.WebServices
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class DtServerSides : System.Web.Services.WebService
    {
        /// <summary>
        /// The path is built from fixed values, giving
        /// api/DisplayDefaulterAssesHarmSummary/10/2019/0. Each call makes a fresh remote request
        /// and rewrites the session entry.
        /// </summary>
        private List<HarmonizedDl> assdetailsLists()
        {
            HttpServiceWrapper httpService = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
            var payerId = 10;
            var pageSize = 0;
            var year = 2019;
            var assLists = httpService.GetRemoteService<List<HarmonizedDl>>("api/DisplayDefaulterAssesHarmSummary/" + payerId + "/" + year + "/" + pageSize);
            var assdetails = new List<HarmonizedDl>();
            if (assLists.Count > 0)
            {
                var agentName = assLists.First().AgentName;
                Session["clearanceAgentName"] = agentName;
                return assLists;
            }
            return assdetails;
        }
        /// <summary>
        /// WebMethod(true) turns on session state, which the helper needs for Session. Returns
        /// string.Empty when no rows arrive and null after a logged exception.
        /// </summary>
        [WebMethod(true)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json, UseHttpGet = true)]
        public string GetTableData()
        {
            try
            {
                var assList = assdetailsLists().ToList();

                if (!assList.Any())
                {
                    return string.Empty;
                }
                var developlist = new List<List<string>>();

                // This loop and the two counts below each call assdetailsLists again, so rows and
                // counts come from separate fetches.
                foreach (var f in assdetailsLists())
                {
                    var developers = new List<string>();
                    // The first cell of every row is the literal "0".
                    developers.Add("0");
                    developers.Add(f.AgentUtin);
                    developers.Add(f.AssReposRefNo);
                    developers.Add(Convert.ToString(f.CategoryName));
                    developers.Add(f.CategoryType);
                    developlist.Add(developers);
                }
                var result = new
                {
                    draw = 1,
                    recordsTotal = assdetailsLists().Count,
                    recordsFiltered = assdetailsLists().Count,
                    data = developlist
                };
                var jsonParams = JsonConvert.SerializeObject(result);

                return jsonParams;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                CreateLogFiles log = new CreateLogFiles();
                // Logs only the message, under a path resolved against the service's folder, then
                // falls through to return null.
                log.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
            }

            return null;
        }


        [WebMethod(true)]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json, UseHttpGet = true)]
        public void GetTableDatas()
        {
            var developers = assdetailsLists().ToList();
            var studentss = developers;

            var javaScriptSerializer = new JavaScriptSerializer();
            var jsonStr = javaScriptSerializer.Serialize(studentss);


            // Writes the serialized list straight into the response body instead of returning a
            // value.
            Context.Response.Write(jsonStr);
        }
    }
}
