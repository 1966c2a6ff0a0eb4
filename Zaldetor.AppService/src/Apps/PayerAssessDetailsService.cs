/*
 * Exposes payer assessment operations to callers above this layer. Each method forwards its
 * arguments to a fresh BfPayerAssessDetails instance and returns that result unchanged. No state
 * is kept between calls, so the methods can be called in any order, and any validation or storage
 * happens below this class.
 */
using System.Collections.Generic;
using Zaldetor.AppService.BusLogic;
using Zaldetor.Core.Entity;

namespace Zaldetor.AppService.Apps
{
    /// <summary>
    /// Class for PayerAssesDetails Service
    /// </summary>
    public class PayerAssessDetailsService
    {
        /// <summary>
        /// Method for PayerAssessDetails_InsertOrUpdate
        /// </summary>
        /// <param name="cPayerAssessDetails"></param>
        /// <returns></returns>
        public PayerAssessDetails PayerAssessDetails_InsertOrUpdate(PayerAssessDetails cPayerAssessDetails)
        {
            return new BfPayerAssessDetails().PayerAssessDetails_InsertOrUpdate(cPayerAssessDetails);
        }

        /// <summary>
        /// Method for PayerAssessDetails_List
        /// </summary>
        /// <param name="cPayerAssessDetails"></param>
        /// <returns></returns>
        public List<PayerAssessDetails> PayerAssessDetails_List(PayerAssessDetails cPayerAssessDetails)
        {
            return new BfPayerAssessDetails().PayerAssessDetails_List(cPayerAssessDetails);
        }

        /// <summary>
        /// Method for PayerAssessDisapproved_List
        /// </summary>
        /// <returns></returns>
        public List<PayerAssessDetails> PayerAssessDisapproved_List(string minId=null)
        {
            // An omitted minId arrives as null and is passed on as null, so how a missing filter
            // is treated is decided in the business layer.
            return new BfPayerAssessDetails().PayerAssessDisapproved_List(minId);
        }

        /// <summary>
        /// Method for PayerAssessDetails_Delete
        /// </summary>
        /// <param name="cPayerAssessDetails"></param>
        /// <returns></returns>
        public PayerAssessDetails PayerAssessDetails_Delete(PayerAssessDetails cPayerAssessDetails)
        {
            return new BfPayerAssessDetails().PayerAssessDetails_Delete(cPayerAssessDetails);
        }

        public List<PayaPaymentLedger> PayerPaymentLedger_List(string minId=null, string agentUTIN = null)
        {
            // Both filters default to null and are forwarded in the same order, minId first and
            // then agentUTIN, so callers may give either, both or neither.
            return new BfPayerAssessDetails().PayerPaymentLedger_List(minId, agentUTIN);
        }
    }
}
