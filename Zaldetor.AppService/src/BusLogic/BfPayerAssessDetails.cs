/*
 * Forwards payer assessment detail saves, listings and deletes, plus a payment ledger listing, to
 * a new DaPayerAssessDetails per call and returns each result as given.
 */
using System.Collections.Generic;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Entity;

namespace Zaldetor.AppService.BusLogic
{
    public class BfPayerAssessDetails : BfBaseClass
    {

        public PayerAssessDetails PayerAssessDetails_InsertOrUpdate(PayerAssessDetails cPayerAssessDetails)
        {
            return new DaPayerAssessDetails().PayerAssessDetails_InsertOrUpdate(cPayerAssessDetails);
        }

        public List<PayerAssessDetails> PayerAssessDetails_List(PayerAssessDetails cPayerAssessDetails)
        {
            return new DaPayerAssessDetails().PayerAssessDetails_List(cPayerAssessDetails);
        }

        /// <summary>
        /// minId defaults to null, so a call with no argument forwards null to the data layer
        /// rather than being handled here.
        /// </summary>
        public List<PayerAssessDetails> PayerAssessDisapproved_List(string minId = null)
        {
            return new DaPayerAssessDetails().PayerAssessDisapproved_List(minId);
        }

        public PayerAssessDetails PayerAssessDetails_Delete(PayerAssessDetails cPayerAssessDetails)
        {
            return new DaPayerAssessDetails().PayerAssessDetails_Delete(cPayerAssessDetails);
        }

        /// <summary>
        /// Both filters are optional and default to null; the list element type is
        /// PayaPaymentLedger, not PayerAssessDetails.
        /// </summary>
        public List<PayaPaymentLedger> PayerPaymentLedger_List(string minId = null, string agentUTIN = null)
        {
            return new DaPayerAssessDetails().PayerPaymentLedger_List(minId, agentUTIN);
        }

    }

}
