using System.Data;
using System.Data.SqlClient;
using System.Web.Http;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Zaldetor.DataAccess.Utils;

namespace ConsolidatedBillingSystem.Controller
{
    /// <summary>
    /// ~/api/assessment (Global.Configs.CMBSServiceUrl), which the list pages' scripts read.
    /// </summary>
    public partial class AssessmentController : ApiController
    {
        /// <summary>
        /// The disapproved assessments of the institution (DisapprovedAssessments); id is the agency's MinID, or "null"
        /// for every agency (the page's Decider).
        /// </summary>
        [HttpGet]
        public DataTable GetDisapprovedAssessments(string id, int institutionCode)
        {
            var cmd = new SqlCommand("[usp_DisapprovedPayerAsstList]") { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@InstitutionCode", institutionCode);
            cmd.Parameters.AddWithValue("@MinID", int.TryParse(id, out var minId) ? (object)minId : System.DBNull.Value);
            return StoreProcedureHandler.SqlSelect(cmd, Constants.Conn);
        }
    }
}
