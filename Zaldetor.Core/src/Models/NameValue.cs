/*
 * Pairs a string name with a value of any type T, with no logic or checks.
 */
namespace Zaldetor.Core.Models
{
    public class NameValue<T>
    {
        public string Name { get; set; }
        public T Value { get; set; }
    }
}
