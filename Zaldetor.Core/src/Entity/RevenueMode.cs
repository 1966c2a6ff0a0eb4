/*
 * A revenue mode id and name, with the BaseClass result fields.
 */
namespace Zaldetor.Core.Entity
{
    public class RevenueMode : Zaldetor.Core.Common.BaseClass
    {
        public int RevenueModeId { get; set; }
        public string RevenueModeName { get; set; }
    }
}
