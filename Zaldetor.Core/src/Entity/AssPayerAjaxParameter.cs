/*
 * Groups the parameters for one payer request: location, revenue and frequency ids, plus an
 * amount.
 */
namespace Zaldetor.Core.Entity
{
    public class AssPayerAjaxParameter
    {
        public long LocationID { get; set; }
        public string LocationName { get; set; }
        public long RevdespID { get; set; }
        public string FrequencyInterpretation { get; set; }
        public long RevLocID { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// CategoryId, CategoryTypeId, RevenueId and FrequencyId are strings, unlike the numeric
        /// ids above, so any numeric parsing falls to the caller.
        /// </summary>
        public string CategoryId { get; set; }
        public string CategoryTypeId { get; set; }
        public string RevenueId { get; set; }
        public string FrequencyId { get; set; }
    }
}
