// Stand-in for DevExtreme.AspNet.Data (not served by NuGet): DataSourceLoader.Load over an
// in-memory IEnumerable<T> with the load options a DevExtreme grid sends for remote paging, sorting
// and filtering (skip, take, requireTotalCount, isCountQuery, sort, filter), and
// DataSourceLoadOptionsParser to read them from a request (the project's model binder calls it).
// Not kept: grouping, summaries, select and IQueryable translation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using DevExtreme.AspNet.Data.ResponseModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DevExtreme.AspNet.Data
{
    public class SortingInfo
    {
        public string Selector { get; set; }

        public bool Desc { get; set; }
    }

    public class DataSourceLoadOptionsBase
    {
        public bool RequireTotalCount { get; set; }

        public bool IsCountQuery { get; set; }

        public int Skip { get; set; }

        /// <summary>0 takes everything.</summary>
        public int Take { get; set; }

        public SortingInfo[] Sort { get; set; }

        /// <summary>
        /// DevExtreme's filter array: ["field", "op", value], ["field", value], ["!", filter], or
        /// filters joined by "and"/"or" (adjacent filters without an operator are joined by "and").
        /// </summary>
        public IList Filter { get; set; }

        /// <summary>
        /// This stub never reads it, so paging with no sort and no DefaultSort keeps the source
        /// order. The library can use the primary key to order paged data when no sort is given.
        /// </summary>
        public string[] PrimaryKey { get; set; }

        /// <summary>A member to sort by when the request gives no sort.</summary>
        public string DefaultSort { get; set; }

        /// <summary>Compare strings without regard to case (the default for in-memory data); false compares them as they are.</summary>
        public bool? StringToLower { get; set; }
    }

    public static class DataSourceLoader
    {
        public static LoadResult Load<T>(IEnumerable<T> source, DataSourceLoadOptionsBase options)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            options = options ?? new DataSourceLoadOptionsBase();
            var comparison = options.StringToLower == false ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;

            IEnumerable<T> items = source;
            if (options.Filter != null && options.Filter.Count > 0)
            {
                var filter = options.Filter;
                items = items.Where(item => Filters.Matches(item, filter, comparison));
            }

            if (options.IsCountQuery)
                return new LoadResult { totalCount = items.Count() };

            var list = items.ToList();
            var sort = options.Sort;
            if ((sort == null || sort.Length == 0) && !string.IsNullOrEmpty(options.DefaultSort))
                sort = new[] { new SortingInfo { Selector = options.DefaultSort } };
            IEnumerable<T> ordered = list;
            if (sort != null && sort.Length > 0)
            {
                IOrderedEnumerable<T> sorted = null;
                var comparer = new ValueComparer(comparison);
                foreach (var key in sort.Where(s => !string.IsNullOrEmpty(s.Selector)))
                {
                    Func<T, object> getter = item => Members.Get(item, key.Selector);
                    sorted = sorted == null
                        ? (key.Desc ? list.OrderByDescending(getter, comparer) : list.OrderBy(getter, comparer))
                        : (key.Desc ? sorted.ThenByDescending(getter, comparer) : sorted.ThenBy(getter, comparer));
                }
                if (sorted != null) ordered = sorted;
            }

            if (options.Skip > 0) ordered = ordered.Skip(options.Skip);
            if (options.Take > 0) ordered = ordered.Take(options.Take);

            return new LoadResult
            {
                data = ordered.ToList(),
                totalCount = options.RequireTotalCount ? list.Count : -1,
            };
        }
    }

    internal static class Members
    {
        /// <summary>The value of a (dotted) member path, by property or field name in any case, or a dictionary key.</summary>
        public static object Get(object item, string selector)
        {
            object value = item;
            foreach (var name in selector.Split('.'))
            {
                if (value == null) return null;
                if (value is IDictionary<string, object> dictionary)
                {
                    var key = dictionary.Keys.FirstOrDefault(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase));
                    value = key == null ? null : dictionary[key];
                    continue;
                }
                const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
                var type = value.GetType();
                var property = type.GetProperty(name, flags);
                if (property != null) { value = property.GetValue(value); continue; }
                var field = type.GetField(name, flags);
                if (field != null) { value = field.GetValue(value); continue; }
                throw new ArgumentException("'" + type.Name + "' has no member '" + name + "' (selector '" + selector + "').");
            }
            return value;
        }
    }

    internal static class Filters
    {
        public static bool Matches(object item, IList filter, StringComparison comparison)
        {
            if (filter.Count == 0) return true;
            if (filter[0] is string first)
            {
                if (first == "!") return !Matches(item, AsList(filter[1]), comparison);
                if (filter.Count == 2) return Compare(item, first, "=", filter[1], comparison);
                return Compare(item, first, Convert.ToString(filter[1], CultureInfo.InvariantCulture).ToLowerInvariant(), filter[2], comparison);
            }

            // A group: criteria joined by "and"/"or"; "and" binds first, and no operator means "and".
            bool anyOr = false, current = true;
            foreach (var element in filter)
            {
                if (element is string op)
                {
                    if (string.Equals(op, "or", StringComparison.OrdinalIgnoreCase))
                    {
                        anyOr |= current;
                        current = true;
                    }
                    continue;
                }
                if (current) current = Matches(item, AsList(element), comparison);
            }
            return anyOr || current;
        }

        private static IList AsList(object value) =>
            value as IList ?? throw new ArgumentException("A filter element is not an array: " + value);

        private static bool Compare(object item, string selector, string op, object expected, StringComparison comparison)
        {
            object actual = Members.Get(item, selector);
            switch (op)
            {
                case "contains":
                case "notcontains":
                case "startswith":
                case "endswith":
                    string text = actual == null ? null : Convert.ToString(actual, CultureInfo.InvariantCulture);
                    string part = Convert.ToString(expected, CultureInfo.InvariantCulture) ?? string.Empty;
                    if (op == "notcontains") return text == null || text.IndexOf(part, comparison) < 0;
                    if (text == null) return false;
                    if (op == "contains") return text.IndexOf(part, comparison) >= 0;
                    if (op == "startswith") return text.StartsWith(part, comparison);
                    return text.EndsWith(part, comparison);
            }

            int? order = new ValueComparer(comparison).CompareValues(actual, expected);
            switch (op)
            {
                case "=": return order == 0;
                case "<>": return order != 0;
                case "<": return order < 0;
                case ">": return order > 0;
                case "<=": return order <= 0;
                case ">=": return order >= 0;
                default: throw new NotSupportedException("Filter operation '" + op + "' is not supported.");
            }
        }
    }

    /// <summary>Orders member values, and compares a member value with a filter value of the same kind.</summary>
    internal sealed class ValueComparer : IComparer<object>
    {
        private readonly StringComparison _comparison;

        public ValueComparer(StringComparison comparison)
        {
            _comparison = comparison;
        }

        public int Compare(object x, object y) => CompareValues(x, y) ?? 0;

        /// <summary>Null when either side is null and the other is not (neither equal nor ordered).</summary>
        public int? CompareValues(object actual, object expected)
        {
            if (actual == null || expected == null)
                return actual == null && expected == null ? 0 : (int?)null;
            if (IsNumber(actual) && (IsNumber(expected) || expected is string))
            {
                if (TryDecimal(actual, out var a) && TryDecimal(expected, out var b)) return a.CompareTo(b);
                return Convert.ToDouble(actual, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(expected, CultureInfo.InvariantCulture));
            }
            if (actual is DateTime date)
                return date.CompareTo(expected is DateTime d ? d : DateTime.Parse(Convert.ToString(expected, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
            if (actual is DateTimeOffset offset)
                return offset.CompareTo(expected is DateTimeOffset o ? o : DateTimeOffset.Parse(Convert.ToString(expected, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
            if (actual is bool flag)
                return flag.CompareTo(Convert.ToBoolean(expected, CultureInfo.InvariantCulture));
            if (actual is Enum && IsNumber(expected))
                return Convert.ToInt64(actual, CultureInfo.InvariantCulture).CompareTo(Convert.ToInt64(expected, CultureInfo.InvariantCulture));
            if (actual is Guid guid)
                return guid.CompareTo(expected is Guid g ? g : Guid.Parse(Convert.ToString(expected, CultureInfo.InvariantCulture)));
            return string.Compare(Convert.ToString(actual, CultureInfo.InvariantCulture), Convert.ToString(expected, CultureInfo.InvariantCulture), _comparison);
        }

        private static bool IsNumber(object value)
        {
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.UInt16:
                case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
                case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
                    return !(value is Enum);
                default:
                    return false;
            }
        }

        private static bool TryDecimal(object value, out decimal result)
        {
            try
            {
                result = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception e) when (e is OverflowException || e is FormatException)
            {
                result = 0;
                return false;
            }
        }
    }
}

namespace DevExtreme.AspNet.Data.ResponseModel
{
    /// <summary>What the grid reads: data (none for a count query), and totalCount when it was asked for.</summary>
    public class LoadResult
    {
        [JsonProperty("data", NullValueHandling = NullValueHandling.Ignore)]
        public IEnumerable data { get; set; }

        [DefaultValue(-1)]
        [JsonProperty("totalCount", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int totalCount { get; set; } = -1;

        [DefaultValue(-1)]
        [JsonProperty("groupCount", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int groupCount { get; set; } = -1;

        [JsonProperty("summary", NullValueHandling = NullValueHandling.Ignore)]
        public object[] summary { get; set; }
    }
}

namespace DevExtreme.AspNet.Data.Helpers
{
    /// <summary>Reads the load options from request values (the query string of a grid's GET).</summary>
    public static class DataSourceLoadOptionsParser
    {
        public const string KEY_REQUIRE_TOTAL_COUNT = "requireTotalCount";
        public const string KEY_IS_COUNT_QUERY = "isCountQuery";
        public const string KEY_SKIP = "skip";
        public const string KEY_TAKE = "take";
        public const string KEY_SORT = "sort";
        public const string KEY_FILTER = "filter";

        /// <summary>
        /// Reads only these six keys. The library's parser also reads keys for grouping, summaries,
        /// select and group counts, and this stub ignores them, so those options always keep their
        /// defaults.
        /// </summary>
        public static void Parse(DataSourceLoadOptionsBase loadOptions, Func<string, string> valueSource)
        {
            if (loadOptions == null) throw new ArgumentNullException(nameof(loadOptions));
            if (valueSource == null) throw new ArgumentNullException(nameof(valueSource));

            string requireTotalCount = valueSource(KEY_REQUIRE_TOTAL_COUNT);
            string isCountQuery = valueSource(KEY_IS_COUNT_QUERY);
            string skip = valueSource(KEY_SKIP);
            string take = valueSource(KEY_TAKE);
            string sort = valueSource(KEY_SORT);
            string filter = valueSource(KEY_FILTER);

            if (!string.IsNullOrEmpty(requireTotalCount)) loadOptions.RequireTotalCount = Convert.ToBoolean(requireTotalCount, CultureInfo.InvariantCulture);
            if (!string.IsNullOrEmpty(isCountQuery)) loadOptions.IsCountQuery = Convert.ToBoolean(isCountQuery, CultureInfo.InvariantCulture);
            if (!string.IsNullOrEmpty(skip)) loadOptions.Skip = int.Parse(skip, CultureInfo.InvariantCulture);
            if (!string.IsNullOrEmpty(take)) loadOptions.Take = int.Parse(take, CultureInfo.InvariantCulture);
            if (!string.IsNullOrEmpty(sort)) loadOptions.Sort = ParseSort(sort);
            if (!string.IsNullOrEmpty(filter)) loadOptions.Filter = (IList)Plain(ParseJson(filter));
        }

        /// <summary>JSON with dates left as the strings the client sent.</summary>
        private static JToken ParseJson(string json)
        {
            using (var reader = new JsonTextReader(new System.IO.StringReader(json)) { DateParseHandling = DateParseHandling.None })
                return JToken.ReadFrom(reader);
        }

        private static SortingInfo[] ParseSort(string json)
        {
            var token = ParseJson(json);
            var elements = token is JArray array ? array.ToList() : new List<JToken> { token };
            return elements.Select(e => e.Type == JTokenType.String
                    ? new SortingInfo { Selector = (string)e }
                    : new SortingInfo
                    {
                        Selector = (string)((JObject)e).GetValue("selector", StringComparison.OrdinalIgnoreCase),
                        Desc = ((JObject)e).GetValue("desc", StringComparison.OrdinalIgnoreCase)?.Value<bool>() ?? false,
                    })
                .ToArray();
        }

        /// <summary>JSON as plain values: arrays as List&lt;object&gt;, strings, long/double, bool, null.</summary>
        private static object Plain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Array: return token.Select(Plain).ToList();
                case JTokenType.Null:
                case JTokenType.Undefined: return null;
                case JTokenType.Object: throw new FormatException("A filter holds an object: " + token.ToString(Formatting.None));
                default: return ((JValue)token).Value;
            }
        }
    }
}
