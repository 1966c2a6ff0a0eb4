using System.Collections.Generic;
using Zaldetor.Core.Models;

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
        NameValue<string> From { get; set; }
        /// <summary>
        /// To Name Value.
        /// </summary>
        IList<NameValue<string>> To { get; set; }
        /// <summary>
        ///  CC Name Value.
        /// </summary>
        IList<NameValue<string>> Cc { get; set; }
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
        IList<NameValue<string>> Attachments { get; set; }
    }
}
