/*
 * Base for entities carrying a result code, error and success messages, lookup names and an
 * identifier.
 */
namespace Zaldetor.Core.Common
{
    public abstract class BaseClass
    {

        public int Return { get; set; }

        public int ErrId { get; set; }

        public string ErrMsg { get; set; }

        public string SuccessMsg { get; set; }
        public string TextColumnName { get; set; }
        public string ValueColumnName { get; set; }
        public string StoredProcName { get; set; }
        public int UniqueId { get; set; }
        public bool Status
        {
            get
            {
                // ErrId 0 gives true; any other value, such as 5 or -1, gives false whatever
                // ErrMsg holds.
                return ErrId == 0;
            }
        }
    }
}
