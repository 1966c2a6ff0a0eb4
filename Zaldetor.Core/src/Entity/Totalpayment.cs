/*
 * Totalpayment holds payment sums for a previous and a current year per app and agency;
 * TotalPaymentList drops the agency and adds a count for each year.
 */
namespace Zaldetor.Core.Entity
{
    public class Totalpayment
    {
        public Totalpayment()
        {
        }
        public string AppName { get; set; }
        public string AgencyCode { get; set; }
        public decimal PrevYearSum { get; set; }
        public decimal CurrentYearSum { get; set; }
        /// <summary>
        /// Years are strings, and the sums are not tied to them by any check here.
        /// </summary>
        public string PrevYear { get; set; }
        public string CurrentYear { get; set; }
    }

    public class TotalPaymentList
    {
        public TotalPaymentList()
        {
        }
        public string AppName { get; set; }
        public decimal PrevYearSum { get; set; }
        public decimal CurrentYearSum { get; set; }
        public string PrevYear { get; set; }
        public string CurrentYear { get; set; }

        public long CurrentYrCount { get; set; }

        public long PrevYrCount { get; set; }
    }
}
