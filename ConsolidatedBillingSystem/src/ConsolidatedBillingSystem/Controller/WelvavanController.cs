/*
 * Web API actions that feed DevExtreme data sources. One action pulls unapproved revenue payer
 * setups from a service by an id string. Another serves a fixed in-memory list of four student
 * records. Both pass their whole list to DataSourceLoader.Load, which applies the filtering,
 * sorting and paging carried in the load options, then return the result with HTTP 200. The
 * remaining actions return constants or do nothing.
 */
using Zaldetor.AppService.Apps;
using Zaldetor.Core;
using Zaldetor.Core.Entity;
using ConsolidatedBillingSystem.DevExpressModel;

using DevExtreme.AspNet.Data;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Net.Http;
using System.Web.Http;

namespace ConsolidatedBillingSystem.Controller
{
    /// <summary>
    /// Test controller used to try out how the data source loading works.
    /// </summary>
    [RoutePrefix("api/welvavan")]
    public class WelvavanController : ApiController
    {
        [HttpGet]
        [ActionName("GetPayment")]
        public IEnumerable<string> Get()
        {
            return new string[] { "Jordan", "", "Morgan" };
        }

        /// <summary>
        /// Gives the headers of the request that this controller instance is handling.
        /// </summary>
        private System.Net.Http.Headers.HttpRequestHeaders NewMethod()
        {
            return Request.Headers;
        }

        /// <summary>
        /// sentMinId is a simple type, so Web API binds it from the query string by default.
        /// </summary>
        [HttpGet]
        [ActionName("listofDisapproveRevenuePayerSetup")]
        public IHttpActionResult GetNormalisationRequestForApproval(DataSourceLoadOptions loadOptions, string sentMinId)
        {
            List<Zaldetor.Core.RevenuePayerSetup> resList = new List<Zaldetor.Core.RevenuePayerSetup>();
            var token = NewMethod();
            var sentMessage = sentMinId;

            // Default Value
            if (string.IsNullOrEmpty(sentMessage))
            {
                // Both null and empty ids end up as string.Empty, so the service call below never
                // receives null.
                sentMessage = string.Empty;
            }
            RevenuePayerSetupServices Services = new RevenuePayerSetupServices();
            // The service returns the full unapproved list for this id, and all later shaping
            // happens in memory on that list.
            List<Zaldetor.Core.Entity.RevenuePayerSetup> normalisationResponse =
                                  Services.RevenuePayerSetup_ListUnApproveSetup(sentMessage);

            // Load returns only the slice, sort order and groups that the client asked for, not
            // the whole list.
            var loadResult = DataSourceLoader.Load(normalisationResponse, loadOptions);
            loadOptions.PrimaryKey = new[] { "AgentID" };
            return Ok(loadResult);
        }

        [HttpGet]
        [ActionName("payment")]
        public IHttpActionResult TestData(DataSourceLoadOptions loadOptions)
        {
            // This calls the action method directly, so the loader works on the same four-record
            // array that GetPaymentDetailsAutos returns.
            IEnumerable<Student> normalisationResponse = GetStudents();

            var loadResult = DataSourceLoader.Load(normalisationResponse, loadOptions);
            loadOptions.PrimaryKey = new[] { "StudentID" };
            return Ok(loadResult);
        }


        /// <summary>
        /// Instance field, built again with every controller instance. StudentID runs from 1 to 4
        /// with no repeats, which fits its use as the key in TestData.
        /// </summary>
        private Student[] students = new Student[]
        {
            new Student
                {
                    StudentID = 1,
                    FirstName = "Alex",
                    LastName = "Carter",
                    Amount = 580002,
                    OrderDate = Convert.ToDateTime("2014-01-12")
                },
            new Student
                {
                    StudentID = 2,
                    FirstName = "Sam",
                    LastName = "Rivera",
                    Amount = 10000,
                    OrderDate = Convert.ToDateTime("2020-05-12")
                },
            new Student
                {
                    StudentID = 3,
                    FirstName = "Jamie",
                    LastName = "Rivera",
                    Amount = 56200,
                    OrderDate = Convert.ToDateTime("2020-06-06")
                },
            new Student
                {
                    StudentID = 4,
                    FirstName = "Taylor",
                    LastName = "Brooks",
                    Amount = 2560600,
                    OrderDate = Convert.ToDateTime("2020-05-31")
                }
        };

        /// <summary>
        /// Payment Details for ajax Controls
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [ActionName("GetPaymentDetailsAutos")]
        public IEnumerable<Student> GetStudents()
        {
            // Returns the array itself rather than a copy, so callers share these Student objects.
            return students;
        }

        #region Essential New Method

        // GET api/<controller>/5
        public string Get(int id)
        {
            // The id is ignored and every call gets the same string.
            return "value";
        }

        // POST api/<controller>
        public void Post([FromBody] string value)
        {
        }

        // PUT api/<controller>/5
        public void Put(int id, [FromBody] string value)
        {
        }

        // DELETE api/<controller>/5
        public void Delete(int id)
        {
        }

        /// <summary>
        /// Flat data shape for the sample rows. Amount is a float, so whole values above 16,777,216
        /// can no longer all be stored exactly, while 2,560,600 still is.
        /// </summary>
        public class Student
        {
            public int StudentID { set; get; }
            public string FirstName { set; get; }
            public string LastName { set; get; }
            public float Amount { set; get; }
            public DateTime OrderDate { set; get; }
        }

        #endregion

    }
}
