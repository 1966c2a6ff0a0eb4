using System;
using System.Text;

namespace ConsolidatedBillingSystem.ErrorLog
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// The exception's type, message and stack trace, then those of each inner exception.
        /// </summary>
        public static string Output(this Exception ex)
        {
            var text = new StringBuilder();
            for (var current = ex; current != null; current = current.InnerException)
            {
                text.AppendLine($"{current.GetType().FullName}: {current.Message}");
                text.AppendLine(current.StackTrace);
            }
            return text.ToString();
        }
    }
}
