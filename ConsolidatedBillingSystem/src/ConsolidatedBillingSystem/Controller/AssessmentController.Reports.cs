using System.Data;
using System.Data.SqlClient;
using System.Web.Http;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Zaldetor.DataAccess.Utils;

namespace ConsolidatedBillingSystem.Controller
{
    public partial class AssessmentController
    {
        /// <summary>
        /// The payer ledger of the institution per payer and agency (PayaPaymentLedgerList); id is the agency's MinID, or
        /// "null" for every agency (the page's Decider).
        /// </summary>
        [HttpGet]
        public DataTable GetPayerPaymentLedgerList(string id, int institutionCode)
        {
            var cmd = new SqlCommand("[usp_PayerPaymentLedgerList]") { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@InstitutionCode", institutionCode);
            cmd.Parameters.AddWithValue("@MinID", int.TryParse(id, out var minId) ? (object)minId : System.DBNull.Value);
            return StoreProcedureHandler.SqlSelect(cmd, Constants.Conn);
        }
    }
}
