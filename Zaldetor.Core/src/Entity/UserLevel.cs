/*
 * A user level with its name, description, id and PanelID, both ids as longs.
 */
namespace Zaldetor.Core.Entity
{
    public class UserLevel
    {
        public UserLevel()
        {
        }
        public string UserLevelName { get; set; }
        public long UserLevelID { get; set; }
        public string Description { get; set; }
        public long PanelID { get; set; }
    }
}
