/*
 * Holds four string settings for menu entries, one per property, with no logic.
 */
namespace Zaldetor.Core.Models
{
    public class AppMenuList
    {
        public string PhICMAAdminParent { get; set; }
        public string PhAgencyAdminParent { get; set; }
        public string PhAgencyManageUsers { get; set; }
        public string PhAgencyManageParameters { get; set; }
    }
}
