/*
 * Serves a fixed in-memory set of three HarmonizedDl records over Web API. One action returns the
 * whole set, and another returns the record whose AgentUtin matches an integer id.
 */
using Zaldetor.AppService.Apps;
using ConsolidatedBillingSystem.Controller;
using Zaldetor.Core.Entity;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using Zaldetor.Core;
using System.Net.Http;
using DevExtreme.AspNet.Data;
using ConsolidatedBillingSystem.DevExpressModel;
using Serilog;

namespace ConsolidatedBillingSystem.Controller
{
    /// <summary>
    /// Basic Method
    /// </summary>
    public class DefaultController : ApiController
    {
        #region Method
        [HttpGet]
        [ActionName("GetProducts")]
        public IEnumerable<HarmonizedDl> GetAllProducts()
        {
            return _products;
        }

        public IHttpActionResult GetProduct(int id)
        {
            // The int id is turned into a string before comparing, so 1234 becomes "1234" and
            // matches Yam Soup. FirstOrDefault stops at the first match, so if AgentUtin values
            // were ever duplicated, only the earliest record would come back.
            var product = _products.FirstOrDefault((p) => p.AgentUtin == id.ToString());
            if (product == null)
            {
                // No match gives a 404 response.
                return NotFound();
            }
            return Ok(product);
        }

        /// <summary>
        /// Points at the same sample array as _products.
        /// </summary>
        IEnumerable<HarmonizedDl> DbCustomerList => _products;

        /// <summary>
        /// Each AgentUtin is a string of digits, so every record can be reached through
        /// GetProduct's integer id.
        /// </summary>
        readonly HarmonizedDl[] _products = new HarmonizedDl[]
        {
            new HarmonizedDl { AgentUtin = "1233", AgentName = "Tomato Soup" },
            new HarmonizedDl { AgentUtin = "1234", AgentName = "Yam Soup" },
            new HarmonizedDl { AgentUtin = "1235", AgentName = "Ogbono Soup" }
        };

        #endregion
    }
}
