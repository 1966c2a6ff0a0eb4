using System.Reflection;
using MySqlConnector;

namespace RemoteServices;

/// <summary>
/// Parameterised SQL against the CMBS_Service database. Parameters come from the properties of an
/// anonymous object (new { inst, year } gives @inst and @year) or from a name/value dictionary. A row is a dictionary of its columns,
/// so the SQL's column names are the JSON field names the app reads; NULL columns are left out (the
/// app's classes then keep their defaults instead of failing on null for a DateTime or decimal).
/// </summary>
public sealed class Db
{
    // Columns the app's classes hold as bool; MariaDB gives them as numbers once aggregated.
    private static readonly HashSet<string> BoolColumns = new(StringComparer.OrdinalIgnoreCase)
        { "OncePrinted", "IsDeleted", "IsReversed", "Status" };

    private readonly string _connectionString;

    public Db(string connectionString) => _connectionString = connectionString;

    public MySqlConnection Open()
    {
        var connection = new MySqlConnection(_connectionString);
        connection.Open();
        return connection;
    }

    public List<Dictionary<string, object>> Query(string sql, object args = null)
    {
        using var connection = Open();
        return Query(connection, null, sql, args);
    }

    public int Execute(string sql, object args = null)
    {
        using var connection = Open();
        return Execute(connection, null, sql, args);
    }

    public static List<Dictionary<string, object>> Query(MySqlConnection connection, MySqlTransaction tx, string sql, object args = null)
    {
        using var command = Command(connection, tx, sql, args);
        using var reader = command.ExecuteReader();
        var rows = new List<Dictionary<string, object>>();
        while (reader.Read())
        {
            var row = new Dictionary<string, object>();
            for (var i = 0; i < reader.FieldCount; i++)
            {
                if (reader.IsDBNull(i)) continue;
                var name = reader.GetName(i);
                var value = reader.GetValue(i);
                row[name] = BoolColumns.Contains(name) ? Convert.ToBoolean(value) : value;
            }
            rows.Add(row);
        }
        return rows;
    }

    public static int Execute(MySqlConnection connection, MySqlTransaction tx, string sql, object args = null)
    {
        using var command = Command(connection, tx, sql, args);
        return command.ExecuteNonQuery();
    }

    public static object Scalar(MySqlConnection connection, MySqlTransaction tx, string sql, object args = null)
    {
        using var command = Command(connection, tx, sql, args);
        var value = command.ExecuteScalar();
        return value is DBNull ? null : value;
    }

    private static MySqlCommand Command(MySqlConnection connection, MySqlTransaction tx, string sql, object args)
    {
        var command = new MySqlCommand(sql, connection, tx);
        if (args is IDictionary<string, object> named)
        {
            foreach (var pair in named)
            {
                command.Parameters.AddWithValue("@" + pair.Key, pair.Value ?? DBNull.Value);
            }
        }
        else if (args != null)
        {
            foreach (PropertyInfo property in args.GetType().GetProperties())
            {
                command.Parameters.AddWithValue("@" + property.Name, property.GetValue(args) ?? DBNull.Value);
            }
        }
        return command;
    }
}
