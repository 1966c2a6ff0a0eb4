using Zaldetor.AppService.Apps;
using ConsolidatedBillingSystem.Controller;
using Zaldetor.Core.Entity;
using ConsolidatedBillingSystem.Synchronization;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using Zaldetor.Core;
using Zaldetor.Core.Entity.Arch;
using System.Linq.Dynamic;
using System.Net.Http;
using DevExtreme.AspNet.Data;
using ConsolidatedBillingSystem.DevExpressModel;
using ConsolidatedBillingSystem.BillingSystem;
using ConsolidatedBillingSystem.BillingInformation.BISetup;
using ConsolidatedBillingSystem.BillingInformation.BISetup.CenterManagement;
using ConsolidatedBillingSystem.BillingInformation.BISetup.Center.CenterManagementModel;
using Zaldetor.Core.Identity;
using Microsoft.Owin.Security.OAuth;
using ConsolidatedBillingSystem.Apps;
using MiLib.WebApi.Hmac;
using ECR.AppService.APPSetup;
using ECR.Core.L_Search;
using ConsolidatedBillingSystem.Synchronization.Entity;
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
            // The lookup compares AgentId with the id, not AgentUtin. The sample entries set only
            // AgentUtin and AgentName. The first match wins if several entries share an AgentId.
            var product = _products.FirstOrDefault((p) => p.AgentId == id);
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

        readonly HarmonizedDl[] _products = new HarmonizedDl[]
        {
            new HarmonizedDl { AgentUtin = "1233", AgentName = "Tomato Soup" },
            new HarmonizedDl { AgentUtin = "1234", AgentName = "Yam Soup" },
            new HarmonizedDl { AgentUtin = "1235", AgentName = "Ogbono Soup" }
        };

        #endregion
    }
}
