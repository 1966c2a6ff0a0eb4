/*
 * Describes one panel by name, an active flag and a parent panel id stored as a string.
 */
namespace Zaldetor.Core.Entity
{
    public class Panels
    {
        public string PanelName { get; set; }
        public bool IsActive { get; set; }
        public string ParentPanelID { get; set; }
    }
}
