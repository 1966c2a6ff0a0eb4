/*
 * Nests request and response shapes for posting payments: an input record holds assessment
 * records, each holding payment items, and the output mirrors this with a status per transaction
 * reference plus an overall status. The outer class has no members of its own.
 */
using System.Collections.Generic;



namespace Zaldetor.Core.Entity
{
    public class PaymentConfirmation
    {
        public PaymentConfirmation()
        {
        }
        public class PostPaymentItemed
        {
            public PostPaymentItemed()
            {
            }
            public string PaymentRefNumber { get; set; }
            /// <summary>
            /// Amount is a double, unlike the decimal amounts elsewhere in these entities, so
            /// moving values between them needs an explicit cast.
            /// </summary>
            public double Amount { get; set; }
        }

        public class PostPaymentAssessmentRecord
        {
            public PostPaymentAssessmentRecord()
            {
            }
            public string TransactionRefNo { get; set; }
            public string Name { get; set; }
            public string User { get; set; }
            public string TransactionTypeCode { get; set; }
            public string TransactionTypeName { get; set; }
            public List<PostPaymentItemed> PostPaymentItems { get; set; }
        }

        public class PostPaymentInputRecord
        {
            public PostPaymentInputRecord()
            {
            }
            public string AppId { get; set; }
            /// <summary>
            /// RecordCount is a plain property and is not derived from the list, so it can differ
            /// from PostPaymentAssessmentRecords.Count.
            /// </summary>
            public int RecordCount { get; set; }
            public List<PostPaymentAssessmentRecord> PostPaymentAssessmentRecords { get; set; }
        }

        public class PostPaymentAssessmentRecordOutput
        {
            public PostPaymentAssessmentRecordOutput()
            {
            }
            public string TransactionRefNo { get; set; }
            public string ProviderCode { get; set; }
            public bool Status { get; set; }
            public string StatusMessage { get; set; }
        }

        /// <summary>
        /// None of the list properties in these nested classes is initialized, so each is null
        /// until assigned.
        /// </summary>
        public class Outputresonse

        {
            public Outputresonse()
            {
            }
            public string AppId { get; set; }
            public int RecordCount { get; set; }
            public List<PostPaymentAssessmentRecordOutput> postPaymentAssessmentRecordOutputs { get; set; }
            public bool Status { get; set; }
            public string StatusMessage { get; set; }

        }

    }
}
