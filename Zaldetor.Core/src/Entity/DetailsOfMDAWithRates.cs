/*
 * Holds one row that links location, revenue, category and category-type ids to MinID, their names
 * and an optional amount.
 */
namespace Zaldetor.Core.Entity
{
    public class DetailsOfMDAWithRates
    {
        public long RevLocID { get; set; }
        public long RevCatTypeID { get; set; }
        public long RevenueID { get; set; }
        public long CategoryID { get; set; }
        public long CategTypeID { get; set; }
        public long MinID { get; set; }
        public string MinName { get; set; }
        /// <summary>
        /// Amount is a nullable decimal, so null means no amount was set, which is distinct from 0.
        /// </summary>
        public decimal? Amount { get; set; }
        public string RevenueName { get; set; }
        public string CategoryName { get; set; }
        public string CategoryType { get; set; }
    }
}
