using System.Collections.Generic;

namespace ConsolidatedBillingSystem.EmailProvider 
{
    /// <summary>
    ///  Represents email content - body, subject, from, to and attachments.
    /// </summary>
    public  interface IEmailContent
    {
        /// <summary>
        /// From Name Value.
        /// </summary>
        NameValue From { get; set; }
        /// <summary>
        /// To Name Value.
        /// </summary>
        IList<NameValue> To { get; set; }
        /// <summary>
        ///  CC Name Value.
        /// </summary>
        IList<NameValue> Cc { get; set; }
        /// <summary>
        /// Subject.
        /// </summary>
        string Subject { get; set; }
        /// <summary>
        /// Body.
        /// </summary>
        string Body { get; set; }
        /// <summary>
        /// Attachments.
        /// </summary>
        IList<NameValue> Attachments { get; set; }
    }
}
