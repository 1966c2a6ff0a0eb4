/*
 * Both public methods pass every row, in order, through CreateItem, so a list of N rows gives a
 * list of N new objects, each filled by reflection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ConsolidatedBillingSystem.MyOwnDBUtility
{
    /// <summary>
    /// Turns data rows into objects, filling each writable property from the column of the same name.
    /// </summary>
    public static class CollectionHelper
    {
        public static IList<T> ConvertTo<T>(this IList<DataRow> rows) where T : new()
        {
            return rows.Select(CreateItem<T>).ToList();
        }

        public static List<T> ConvertDataTable<T>(DataTable dt) where T : new()
        {
            return dt.Rows.Cast<DataRow>().Select(CreateItem<T>).ToList();
        }

        private static T CreateItem<T>(DataRow row) where T : new()
        {
            var item = new T();
            foreach (var property in typeof(T).GetProperties().Where(p => p.CanWrite))
            {
                // A property with no column of its name, or whose value is a database null, keeps
                // the value new T() gave it.
                if (!row.Table.Columns.Contains(property.Name) || row[property.Name] == DBNull.Value)
                {
                    continue;
                }
                // A nullable property is converted to its underlying type, e.g. an int? property
                // gets Convert.ChangeType(value, typeof(int)); a value that cannot be converted
                // throws.
                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                property.SetValue(item, Convert.ChangeType(row[property.Name], type));
            }
            return item;
        }
    }
}
