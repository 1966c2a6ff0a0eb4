// The SQL Server types this stand-in sends (result columns, output parameters), their TYPE_INFO
// and value encodings, and how MariaDB types map onto them.
using System.Globalization;
using System.Numerics;
using MySqlConnector;

namespace SqlServerStandIn;

sealed class SqlType
{
    public byte Type;
    public int Len;            // IntN/FltN/DateTimeN bytes; NVarChar chars; VarBinary bytes; -1 = MAX (PLP)
    public byte Precision, Scale;

    public static SqlType Int(int bytes) => new() { Type = Tds.IntN, Len = bytes };
    public static readonly SqlType Bit = new() { Type = Tds.BitN, Len = 1 };
    public static SqlType Float(int bytes) => new() { Type = Tds.FltN, Len = bytes };
    /// <summary>
    /// Precision outside 1 to 38 is clamped here, and a scale above the precision is cut down to
    /// it. SQL Server instead rejects a decimal declared with such a precision or scale.
    /// </summary>
    public static SqlType Decimal(int p, int s) { p = Math.Clamp(p, 1, 38); return new() { Type = Tds.DecimalN, Precision = (byte)p, Scale = (byte)Math.Min(s, p) }; }
    public static SqlType NVarChar(int chars) => new() { Type = Tds.NVarChar, Len = chars is > 0 and <= 4000 ? chars : -1 };
    public static SqlType VarBinary(int bytes) => new() { Type = Tds.BigVarBinary, Len = bytes is > 0 and <= 8000 ? bytes : -1 };
    public static readonly SqlType DateTime = new() { Type = Tds.DateTimeN, Len = 8 };
    public static readonly SqlType DateTime2 = new() { Type = Tds.DateTime2N, Scale = 7 };
    public static readonly SqlType Date = new() { Type = Tds.DateN };
    public static readonly SqlType Time = new() { Type = Tds.TimeN, Scale = 7 };

    // Always the 17-byte form: SqlBulkCopy echoes this length back but writes 17-byte values regardless.
    const int DecimalBytes = 17;

    public void WriteTypeInfo(ByteBuf b)
    {
        b.U8(Type);
        switch (Type)
        {
            case Tds.DecimalN: b.U8(DecimalBytes); b.U8(Precision); b.U8(Scale); break;
            case Tds.NVarChar: b.U16(Len < 0 ? 0xFFFF : Len * 2); b.Bytes(Tds.Collation); break;
            case Tds.BigVarBinary: b.U16(Len < 0 ? 0xFFFF : Len); break;
            case Tds.DateN: break;
            case Tds.TimeN: case Tds.DateTime2N: b.U8(Scale); break;
            default: b.U8(Len); break;
        }
    }

    public void WriteValue(ByteBuf b, object v)
    {
        if (v is null or DBNull)
        {
            if (Type is Tds.NVarChar or Tds.BigVarBinary) { if (Len < 0) b.I64(-1); else b.U16(0xFFFF); }
            else b.U8(0);
            return;
        }
        var inv = CultureInfo.InvariantCulture;
        switch (Type)
        {
            case Tds.IntN:
                b.U8(Len);
                if (Len == 1) b.U8(Convert.ToByte(v, inv)); else if (Len == 2) b.U16((ushort)Convert.ToInt16(v, inv));
                else if (Len == 4) b.I32(Convert.ToInt32(v, inv)); else b.I64(Convert.ToInt64(v, inv));
                break;
            case Tds.BitN: b.U8(1); b.U8(v is string s ? (s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) ? 1 : 0) : Convert.ToBoolean(v, inv) ? 1 : 0); break;
            case Tds.FltN:
                b.U8(Len);
                if (Len == 4) b.I32(BitConverter.SingleToInt32Bits(Convert.ToSingle(v, inv))); else b.I64(BitConverter.DoubleToInt64Bits(Convert.ToDouble(v, inv)));
                break;
            case Tds.DecimalN:
                {
                    // Math.Round on a decimal rounds halves to even by default, so 2.5 at scale 0
                    // becomes 2. SQL Server rounds halves away from zero when it converts to a
                    // smaller scale, so it would give 3.
                    decimal d = Math.Round(Convert.ToDecimal(v, inv), Scale);
                    var mag = Unscaled(d, Scale);
                    b.U8(DecimalBytes); b.U8(d < 0 ? 0 : 1);
                    var bytes = mag.ToByteArray(isUnsigned: true, isBigEndian: false);
                    var padded = new byte[DecimalBytes - 1];
                    Array.Copy(bytes, padded, Math.Min(bytes.Length, padded.Length));
                    b.Bytes(padded);
                    break;
                }
            case Tds.DateTimeN:
                {
                    var dt = ToDateTime(v);
                    int days = (dt.Date - Tds.Epoch1900).Days;
                    long ticks = (long)Math.Round(dt.TimeOfDay.Ticks / 10000.0 * 0.3);
                    if (ticks >= 25920000) { days++; ticks = 0; }
                    b.U8(8); b.I32(days); b.U32((uint)ticks);
                    break;
                }
            case Tds.DateN: b.U8(3); Int24(b, (ToDateTime(v) - System.DateTime.MinValue).Days); break;
            case Tds.TimeN: b.U8(5); Int40(b, (v is TimeSpan ts ? ts : TimeSpan.Parse(ToText(v), CultureInfo.InvariantCulture)).Ticks); break;
            case Tds.DateTime2N: { var dt = ToDateTime(v); b.U8(8); Int40(b, dt.TimeOfDay.Ticks); Int24(b, (dt.Date - System.DateTime.MinValue).Days); break; }
            case Tds.NVarChar: Var(b, Tds.Ucs2.GetBytes(ToText(v))); break;
            case Tds.BigVarBinary: Var(b, v is byte[] bytes2 ? bytes2 : System.Text.Encoding.UTF8.GetBytes(ToText(v))); break;
        }
    }

    void Var(ByteBuf b, byte[] data)
    {
        if (Len >= 0) { b.U16(data.Length); b.Bytes(data); return; }
        b.I64(data.Length);                                           // PLP: total length, one chunk, terminator
        if (data.Length > 0) { b.U32((uint)data.Length); b.Bytes(data); }
        b.U32(0);
    }

    static BigInteger Unscaled(decimal d, int scale)
    {
        int[] bits = decimal.GetBits(d);
        var mag = (new BigInteger((uint)bits[2]) << 64) | (new BigInteger((uint)bits[1]) << 32) | (uint)bits[0];
        int own = (bits[3] >> 16) & 0xFF;
        return own <= scale ? mag * BigInteger.Pow(10, scale - own) : mag / BigInteger.Pow(10, own - scale);
    }

    static void Int24(ByteBuf b, int v) { b.U8(v); b.U8(v >> 8); b.U8(v >> 16); }
    static void Int40(ByteBuf b, long v) { for (int i = 0; i < 5; i++) b.U8((int)(v >> (8 * i))); }

    public static DateTime ToDateTime(object v) => v switch
    {
        System.DateTime dt => dt,
        DateTimeOffset o => o.DateTime,
        byte[] raw => System.DateTime.Parse(System.Text.Encoding.UTF8.GetString(raw), CultureInfo.InvariantCulture),
        _ => System.DateTime.Parse(v.ToString(), CultureInfo.InvariantCulture),
    };

    public static string ToText(object v) => v switch
    {
        string s => s,
        byte[] raw => System.Text.Encoding.UTF8.GetString(raw),
        System.DateTime dt => dt.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture).TrimEnd('.'),
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
        _ => v.ToString(),
    };

    /// <summary>
    /// The SQL Server type for a MariaDB result column. The rows are at hand, so a BIGINT or a
    /// DECIMAL(n,0) that is an expression (no base column: COUNT(*), SUM of an int column) goes out as
    /// INT when every value fits, as SQL Server's COUNT() and SUM(int) are int.
    /// </summary>
    public static SqlType ForColumn(MySqlDbColumn col, List<object[]> rows, int i)
    {
        var values = rows.Select(r => r[i]).Where(v => v is not (null or DBNull));
        bool expression = string.IsNullOrEmpty(col.BaseTableName) || string.IsNullOrEmpty(col.BaseColumnName);   // MariaDB gives no base table for aggregates, even through a view
        int size = col.ColumnSize ?? -1;
        switch (col.ProviderType)
        {
            case MySqlDbType.Bool: return Bit;
            case MySqlDbType.Bit: return size == 1 ? Bit : Int(8);
            case MySqlDbType.Byte: case MySqlDbType.UByte:
                return values.All(v => Convert.ToInt32(v) is >= 0 and <= 255) ? Int(1) : Int(2);
            case MySqlDbType.Int16: return Int(2);
            case MySqlDbType.UInt16: case MySqlDbType.Int24: case MySqlDbType.UInt24: case MySqlDbType.Int32: case MySqlDbType.Year: return Int(4);
            case MySqlDbType.UInt32: return Int(8);
            case MySqlDbType.Int64:
                return expression && values.All(v => Convert.ToInt64(v) is >= int.MinValue and <= int.MaxValue) ? Int(4) : Int(8);
            case MySqlDbType.UInt64: return Decimal(20, 0);
            case MySqlDbType.Decimal: case MySqlDbType.NewDecimal:
                {
                    int scale = col.NumericScale ?? 0;
                    // MariaDB's SUM of an integer column is DECIMAL(n,0); SQL Server's is int.
                    if (expression && scale == 0 && values.All(v => Convert.ToDecimal(v) is >= int.MinValue and <= int.MaxValue)) return Int(4);
                    int digits = values.Select(v => Convert.ToDecimal(v)).Select(d => Math.Truncate(Math.Abs(d)).ToString(CultureInfo.InvariantCulture).Length).DefaultIfEmpty(1).Max();
                    return Decimal(Math.Max(col.NumericPrecision ?? 18, digits + scale), scale);
                }
            case MySqlDbType.Float: return Float(4);
            case MySqlDbType.Double: return Float(8);
            case MySqlDbType.DateTime: case MySqlDbType.Timestamp:
                return values.All(v => ToDateTime(v).Year >= 1753) ? DateTime : DateTime2;
            case MySqlDbType.Date: case MySqlDbType.Newdate: return Date;
            case MySqlDbType.Time: return values.All(v => (TimeSpan)v >= TimeSpan.Zero && (TimeSpan)v < TimeSpan.FromDays(1)) ? Time : NVarChar(20);
            case MySqlDbType.Null: return Int(4);
            case MySqlDbType.TinyBlob: case MySqlDbType.Blob: case MySqlDbType.MediumBlob: case MySqlDbType.LongBlob:
            case MySqlDbType.Binary: case MySqlDbType.VarBinary: case MySqlDbType.Geometry:
                return VarBinary(values.All(v => v is byte[] b && b.Length <= size) ? size : -1);
            default:
                return NVarChar(values.All(v => ToText(v).Length <= size) ? size : -1);
        }
    }
}

/// <summary>A stored-procedure parameter as information_schema.PARAMETERS describes it, and its SQL Server view.</summary>
sealed record ProcParam(string Name, string Mode, string DataType, string Dtd, long? MaxLength, long? Precision, long? Scale)
{
    public bool IsOutput => Mode != "IN";

    /// <summary>SqlDbType value, OLE DB type, SQL Server type name, size (-1 = max) and TDS type.</summary>
    public (short dbType, short oleDb, string typeName, int? size, SqlType tds) Map()
    {
        int len = (int)Math.Min(MaxLength ?? 0, int.MaxValue);
        switch (DataType.ToLowerInvariant())
        {
            case "int": case "integer": case "mediumint": return (8, 3, "int", null, SqlType.Int(4));
            case "bigint": return (0, 20, "bigint", null, SqlType.Int(8));
            case "smallint": case "year": return (16, 2, "smallint", null, SqlType.Int(2));
            case "tinyint":
                return Dtd.StartsWith("tinyint(1)", StringComparison.OrdinalIgnoreCase) ? (2, 11, "bit", null, SqlType.Bit) : (20, 17, "tinyint", null, SqlType.Int(1));
            case "bit": case "bool": case "boolean": return (2, 11, "bit", null, SqlType.Bit);
            case "decimal": case "numeric": case "dec": case "fixed":
                return (5, 131, "decimal", null, SqlType.Decimal((int)(Precision ?? 18), (int)(Scale ?? 0)));
            case "double": case "real": return (6, 5, "float", null, SqlType.Float(8));
            case "float": return (13, 4, "real", null, SqlType.Float(4));
            case "datetime": case "timestamp": return (4, 135, "datetime", null, SqlType.DateTime);
            case "date": return (31, 133, "date", null, SqlType.Date);
            case "time": return (32, 145, "time", null, SqlType.Time);
            // MariaDB's UUID stands for uniqueidentifier, so SqlClient sends a Guid value (read back as its text).
            case "uuid": return (14, 72, "uniqueidentifier", null, SqlType.NVarChar(36));
            case "binary": case "varbinary": case "tinyblob": case "blob": case "mediumblob": case "longblob":
                { var t = SqlType.VarBinary(len); return (21, 128, "varbinary", t.Len, t); }
            default:
                { var t = SqlType.NVarChar(len); return (12, 130, "nvarchar", t.Len, t); }
        }
    }
}
