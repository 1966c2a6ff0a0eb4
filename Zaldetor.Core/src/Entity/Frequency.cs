/*
 * Names one frequency by id and name with a text interpretation, and inherits BaseClass.
 */
using Zaldetor.Core.Common;

namespace Zaldetor.Core.Entity
{
    public class Frequency : BaseClass
    {
        public int FrequencyId { get; set; }
        public string FrequencyName { get; set; }
        public string FrequencyInterpretation { get; set; }
    }
}
