/*
 * Carries a platform code and a merchant code for one collection report request.
 */
namespace Zaldetor.Core.Models
{
    public class CollectionReportRequestDto
    {
        public string PlatformCode { get; set; }
        public string MerchantCode { get; set; }
    }
}
