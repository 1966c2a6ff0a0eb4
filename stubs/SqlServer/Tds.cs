// TDS wire format ([MS-TDS], TDS 7.4): packets, the tokens this server sends, and the client's
// TYPE_INFO/value encodings (RPC parameters, table-valued parameters).
using System.Buffers.Binary;
using System.Numerics;
using System.Text;
using System.Text.Json;

namespace SqlServerStandIn;

static class Tds
{
    // Packet types
    public const byte SqlBatch = 1, Rpc = 3, Reply = 4, Attention = 6, BulkLoad = 7, TransactionManager = 14, Login7 = 16, PreLogin = 18;
    // Packet status bits
    public const byte Eom = 0x01, ResetConnection = 0x08, ResetConnectionSkipTran = 0x10;
    // Tokens
    public const byte ColMetadata = 0x81, Row = 0xD1, Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF,
        ReturnStatus = 0x79, ReturnValue = 0xAC, Error = 0xAA, LoginAck = 0xAD, EnvChange = 0xE3;
    // DONE status bits
    public const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;
    public const ushort CmdSelect = 0xC1, CmdDml = 0xC5;
    // Data types
    public const byte IntN = 0x26, BitN = 0x68, FltN = 0x6D, MoneyN = 0x6E, DateTimeN = 0x6F, DecimalN = 0x6A, NumericN = 0x6C,
        Guid = 0x24, DateN = 0x28, TimeN = 0x29, DateTime2N = 0x2A, DateTimeOffsetN = 0x2B,
        BigVarBinary = 0xA5, BigVarChar = 0xA7, BigBinary = 0xAD, BigChar = 0xAF, NVarChar = 0xE7, NChar = 0xEF,
        Text = 0x23, NText = 0x63, Image = 0x22, Xml = 0xF1, Tvp = 0xF3;

    // SQL_Latin1_General_CP1_CI_AS: LCID 0x0409, case/accent flags, sort id 52 (code page 1252).
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    public static readonly Encoding Ucs2 = Encoding.Unicode;
    public static readonly Encoding Ansi;
    static Tds()
    {
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        Ansi = Encoding.GetEncoding(1252);
    }
    public static readonly DateTime Epoch1900 = new(1900, 1, 1);
}

/// <summary>One client message: the payload of its packets up to the one marked end-of-message.</summary>
sealed record Message(byte Type, byte Status, byte[] Data);

static class Packets
{
    public static Message Read(Stream s)
    {
        var header = new byte[8];
        var data = new MemoryStream();
        byte type = 0, status = 0;
        bool first = true;
        while (true)
        {
            if (!Fill(s, header)) return null;
            int len = BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2));
            var body = new byte[Math.Max(0, len - 8)];
            if (!Fill(s, body)) return null;
            if (first) { type = header[0]; status = header[1]; first = false; }
            data.Write(body);
            if ((header[1] & Tds.Eom) != 0) return new Message(type, status, data.ToArray());
        }
    }

    static bool Fill(Stream s, byte[] buf)
    {
        int got = 0;
        while (got < buf.Length)
        {
            int n = s.Read(buf, got, buf.Length - got);
            if (n <= 0) return false;
            got += n;
        }
        return true;
    }
}

/// <summary>Little-endian byte builder used for tokens.</summary>
class ByteBuf
{
    protected readonly MemoryStream Ms = new();
    public long Length => Ms.Length;
    public byte[] ToArray() => Ms.ToArray();
    public void U8(int v) => Ms.WriteByte((byte)v);
    public void U16(int v) { Span<byte> b = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(b, (ushort)v); Ms.Write(b); }
    public void I32(int v) { Span<byte> b = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(b, v); Ms.Write(b); }
    public void U32(uint v) { Span<byte> b = stackalloc byte[4]; BinaryPrimitives.WriteUInt32LittleEndian(b, v); Ms.Write(b); }
    public void I64(long v) { Span<byte> b = stackalloc byte[8]; BinaryPrimitives.WriteInt64LittleEndian(b, v); Ms.Write(b); }
    public void Bytes(ReadOnlySpan<byte> b) => Ms.Write(b);
    public void BVarChar(string s) { s ??= ""; if (s.Length > 255) s = s[..255]; U8(s.Length); Bytes(Tds.Ucs2.GetBytes(s)); }
    public void UsVarChar(string s) { s ??= ""; U16(s.Length); Bytes(Tds.Ucs2.GetBytes(s)); }
    public void BVarByte(byte[] b) { U8(b?.Length ?? 0); if (b != null) Bytes(b); }
}

/// <summary>
/// Writes one response message as a token stream, cut into packets of the negotiated size. A DONE
/// token is held back until the next token (then it gets the MORE bit) or the end of the message.
/// </summary>
sealed class TdsWriter : ByteBuf
{
    readonly Stream _stream;
    public int PacketSize = 4096;
    /// <summary>
    /// Every packet header carries this fixed value, whereas SQL Server writes the session's own id
    /// there.
    /// </summary>
    public ushort Spid = 51;
    byte _packetId = 1;
    (byte token, ushort status, ushort cmd, long count)? _pendingDone;

    public TdsWriter(Stream stream) => _stream = stream;

    void BeforeToken()
    {
        if (_pendingDone is { } d) { _pendingDone = null; WriteDone(d.token, (ushort)(d.status | Tds.DoneMore), d.cmd, d.count); }
    }

    public void Token(byte[] token) { BeforeToken(); Bytes(token); FlushFull(); }

    public void Done(byte token, ushort status, ushort cmd, long count)
    {
        BeforeToken();
        _pendingDone = (token, status, cmd, count);
    }

    void WriteDone(byte token, ushort status, ushort cmd, long count) { U8(token); U16(status); U16(cmd); I64(count); FlushFull(); }

    void FlushFull()
    {
        int payload = PacketSize - 8;
        while (Ms.Length >= payload + 1) SendPacket(payload, false);
    }

    void SendPacket(int n, bool eom)
    {
        var all = Ms.GetBuffer();
        var pkt = new byte[n + 8];
        pkt[0] = Tds.Reply; pkt[1] = eom ? Tds.Eom : (byte)0;
        BinaryPrimitives.WriteUInt16BigEndian(pkt.AsSpan(2), (ushort)(n + 8));
        BinaryPrimitives.WriteUInt16BigEndian(pkt.AsSpan(4), Spid);
        pkt[6] = _packetId++;
        Buffer.BlockCopy(all, 0, pkt, 8, n);
        _stream.Write(pkt);
        long rest = Ms.Length - n;
        Buffer.BlockCopy(all, n, all, 0, (int)rest);
        Ms.SetLength(rest);
    }

    /// <summary>
    /// Ends the message; if no DONE was written at all, a final DONE is added. After an attention,
    /// a last DONE with the ATTN bit acknowledges it.
    /// </summary>
    public void EndMessage(bool attention = false)
    {
        if (attention) { BeforeToken(); WriteDone(Tds.Done, Tds.DoneAttn, 0, 0); }
        else if (_pendingDone is { } d) { _pendingDone = null; WriteDone(d.token, d.status, d.cmd, d.count); }
        else if (Ms.Length == 0) WriteDone(Tds.Done, 0, 0, 0);
        int payload = PacketSize - 8;
        while (Ms.Length > payload) SendPacket(payload, false);
        SendPacket((int)Ms.Length, true);
        _stream.Flush();
        _packetId = 1;
    }

    /// <summary>Writes a message that is not a token stream (the PRELOGIN answer).</summary>
    public void Raw(byte[] payload) { Bytes(payload); SendPacket((int)Ms.Length, true); _stream.Flush(); _packetId = 1; }
}

/// <summary>Reads the client's little-endian data.</summary>
sealed class TdsReader
{
    readonly byte[] _b;
    public int Pos;
    public TdsReader(byte[] b, int pos = 0) { _b = b; Pos = pos; }
    public bool End => Pos >= _b.Length;
    public byte Peek => _b[Pos];
    public byte U8() => _b[Pos++];
    public ushort U16() { var v = BinaryPrimitives.ReadUInt16LittleEndian(_b.AsSpan(Pos)); Pos += 2; return v; }
    public int I32() { var v = BinaryPrimitives.ReadInt32LittleEndian(_b.AsSpan(Pos)); Pos += 4; return v; }
    public uint U32() { var v = BinaryPrimitives.ReadUInt32LittleEndian(_b.AsSpan(Pos)); Pos += 4; return v; }
    public ulong U64() { var v = BinaryPrimitives.ReadUInt64LittleEndian(_b.AsSpan(Pos)); Pos += 8; return v; }
    public byte[] Bytes(int n) { var r = _b.AsSpan(Pos, n).ToArray(); Pos += n; return r; }
    public string Chars(int n) { var s = Tds.Ucs2.GetString(_b, Pos, n * 2); Pos += n * 2; return s; }
    public string BVarChar() => Chars(U8());
    public string UsVarChar() => Chars(U16());
    /// <summary>
    /// The ALL_HEADERS block, including any transaction descriptor, is skipped without being read.
    /// SQL Server uses those headers to tie the request to a transaction.
    /// </summary>
    public void SkipAllHeaders() { if (_b.Length - Pos >= 4) { int total = BinaryPrimitives.ReadInt32LittleEndian(_b.AsSpan(Pos)); if (total >= 4 && total <= _b.Length - Pos) Pos += total; } }
    public string RestAsUcs2() => Tds.Ucs2.GetString(_b, Pos, _b.Length - Pos);
}

/// <summary>A client-sent TYPE_INFO.</summary>
sealed class TypeInfo
{
    public byte Type;
    public int MaxLen;
    public byte Precision, Scale;
    public bool Plp => MaxLen == 0xFFFF && Type is Tds.BigVarBinary or Tds.BigVarChar or Tds.NVarChar || Type == Tds.Xml;
    public bool IsUnicode => Type is Tds.NVarChar or Tds.NChar or Tds.NText or Tds.Xml;

    public static TypeInfo Read(TdsReader r)
    {
        var t = new TypeInfo { Type = r.U8() };
        switch (t.Type)
        {
            case 0x1F: break;                                        // NULLTYPE
            case 0x30: t.MaxLen = 1; break; case 0x32: t.MaxLen = 1; break; case 0x34: t.MaxLen = 2; break;
            case 0x38: t.MaxLen = 4; break; case 0x7F: t.MaxLen = 8; break; case 0x3A: t.MaxLen = 4; break;
            case 0x3B: t.MaxLen = 4; break; case 0x3C: t.MaxLen = 8; break; case 0x3D: t.MaxLen = 8; break;
            case 0x3E: t.MaxLen = 8; break; case 0x7A: t.MaxLen = 4; break;
            case Tds.Guid: case Tds.IntN: case Tds.BitN: case Tds.FltN: case Tds.MoneyN: case Tds.DateTimeN:
                t.MaxLen = r.U8(); break;
            case Tds.DecimalN: case Tds.NumericN: t.MaxLen = r.U8(); t.Precision = r.U8(); t.Scale = r.U8(); break;
            case Tds.DateN: break;
            case Tds.TimeN: case Tds.DateTime2N: case Tds.DateTimeOffsetN: t.Scale = r.U8(); break;
            case Tds.BigVarBinary: case Tds.BigBinary: t.MaxLen = r.U16(); break;
            case Tds.BigVarChar: case Tds.BigChar: case Tds.NVarChar: case Tds.NChar: t.MaxLen = r.U16(); r.Bytes(5); break;
            case Tds.Text: case Tds.NText: t.MaxLen = r.I32(); r.Bytes(5); break;
            case Tds.Image: t.MaxLen = r.I32(); break;
            case Tds.Xml: if (r.U8() != 0) { r.BVarChar(); r.BVarChar(); r.UsVarChar(); } break;
            case Tds.Tvp: r.BVarChar(); r.BVarChar(); r.BVarChar(); break;
            // Types not listed here, such as sql_variant (0x62) or a CLR UDT (0xF0), throw here,
            // whereas SQL Server accepts them as RPC parameters.
            default: throw new NotSupportedException($"TDS type 0x{t.Type:X2} is not supported by this stand-in");
        }
        return t;
    }

    /// <summary>Reads a value of this type; null for NULL. A TVP comes back as its JSON text.</summary>
    public object ReadValue(TdsReader r)
    {
        switch (Type)
        {
            case 0x1F: return null;
            case 0x30: case 0x32: case 0x34: case 0x38: case 0x7F: case 0x3A: case 0x3B: case 0x3C: case 0x3D: case 0x3E: case 0x7A:
                return Fixed(r, Type switch { 0x30 or 0x34 or 0x38 or 0x7F => Tds.IntN, 0x32 => Tds.BitN, 0x3B or 0x3E => Tds.FltN,
                    0x3C or 0x7A => Tds.MoneyN, _ => Tds.DateTimeN }, MaxLen);
            case Tds.Guid: case Tds.IntN: case Tds.BitN: case Tds.FltN: case Tds.MoneyN: case Tds.DateTimeN:
            case Tds.DecimalN: case Tds.NumericN: case Tds.DateN: case Tds.TimeN: case Tds.DateTime2N: case Tds.DateTimeOffsetN:
                { int len = r.U8(); return len == 0 ? null : Fixed(r, Type, len); }
            case Tds.Text: case Tds.NText: case Tds.Image:
                { int size = r.I32(); return size == -1 ? null : Decode(r.Bytes(size)); }
            case Tds.Tvp: return ReadTvp(r);
        }
        if (Plp)
        {
            ulong total = r.U64();
            if (total == ulong.MaxValue) return null;
            var ms = new MemoryStream();
            for (int chunk; (chunk = (int)r.U32()) != 0;) ms.Write(r.Bytes(chunk));
            return Decode(ms.ToArray());
        }
        int n = r.U16();
        return n == 0xFFFF ? null : Decode(r.Bytes(n));
    }

    object Decode(byte[] b) => Type is Tds.BigVarBinary or Tds.BigBinary or Tds.Image ? b : (IsUnicode ? Tds.Ucs2 : Tds.Ansi).GetString(b);

    object Fixed(TdsReader r, byte kind, int len)
    {
        switch (kind)
        {
            case Tds.IntN: return len switch { 1 => r.U8(), 2 => (short)r.U16(), 4 => r.I32(), _ => (object)(long)r.U64() };
            case Tds.BitN: return r.U8() != 0;
            case Tds.FltN: return len == 4 ? BitConverter.Int32BitsToSingle(r.I32()) : (object)BitConverter.Int64BitsToDouble((long)r.U64());
            case Tds.MoneyN:
                if (len == 4) return r.I32() / 10000m;
                { long hi = r.I32(); long lo = r.U32(); return ((hi << 32) | lo) / 10000m; }
            case Tds.DateTimeN:
                if (len == 4) { int d = r.U16(); int m = r.U16(); return Tds.Epoch1900.AddDays(d).AddMinutes(m); }
                { int d = r.I32(); uint t = r.U32(); return Tds.Epoch1900.AddDays(d).AddMilliseconds(Math.Round(t / 0.3)); }
            case Tds.Guid: return new System.Guid(r.Bytes(16)).ToString();
            case Tds.DecimalN: case Tds.NumericN:
                {
                    bool negative = r.U8() == 0;
                    var mag = new BigInteger(r.Bytes(len - 1), isUnsigned: true);
                    if (mag.GetBitLength() <= 96 && Scale <= 28)          // keeps the scale: 500.00 stays 500.00
                    {
                        var w = mag.ToByteArray(isUnsigned: true); Array.Resize(ref w, 12);
                        return new decimal(BitConverter.ToInt32(w, 0), BitConverter.ToInt32(w, 4), BitConverter.ToInt32(w, 8), negative, Scale);
                    }
                    // A magnitude above 96 bits, or a scale above 28 (where Pow10 passes the
                    // decimal range), throws OverflowException here. SQL Server's decimal and
                    // numeric go up to precision 38.
                    var v = (decimal)mag / Pow10(Scale);
                    return negative ? -v : v;
                }
            case Tds.DateN: return DateTime.MinValue.AddDays(Int24(r));
            case Tds.TimeN: return TimeSpan.FromTicks(TimeUnits(r, len) * Pow10Long(7 - Scale));
            case Tds.DateTime2N:
                { long t = TimeUnits(r, len - 3) * Pow10Long(7 - Scale); return DateTime.MinValue.AddDays(Int24(r)).AddTicks(t); }
            case Tds.DateTimeOffsetN:
                {
                    long t = TimeUnits(r, len - 5) * Pow10Long(7 - Scale);
                    var utc = DateTime.MinValue.AddDays(Int24(r)).AddTicks(t);
                    short offset = (short)r.U16();
                    // The value comes back as a DateTime with the offset itself dropped, whereas
                    // SQL Server keeps the offset as part of a datetimeoffset.
                    return utc.AddMinutes(offset);                   // the local time of the offset
                }
        }
        throw new NotSupportedException();
    }

    static int Int24(TdsReader r) { var b = r.Bytes(3); return b[0] | b[1] << 8 | b[2] << 16; }
    static long TimeUnits(TdsReader r, int n) { long v = 0; var b = r.Bytes(n); for (int i = n - 1; i >= 0; i--) v = v << 8 | b[i]; return v; }
    static decimal Pow10(int n) { decimal v = 1; while (n-- > 0) v *= 10; return v; }
    static long Pow10Long(int n) { long v = 1; while (n-- > 0) v *= 10; return v; }

    /// <summary>TVP value: column metadata, optional ordering tokens, rows. Returned as JSON: [[c1,c2,..],..].</summary>
    static string ReadTvp(TdsReader r)
    {
        int count = r.U16();
        if (count == 0xFFFF) { r.U8(); return null; }                 // TVP_NULL_TOKEN, then TVP_END_TOKEN
        var cols = new List<(TypeInfo type, bool sent)>();
        for (int i = 0; i < count; i++)
        {
            r.U32();                                                  // user type
            ushort flags = r.U16();
            var t = Read(r);
            r.BVarChar();                                             // column name (always empty)
            cols.Add((t, (flags & 0x0200) == 0));                     // fDefault columns carry no data
        }
        while (true)
        {
            byte tok = r.U8();
            if (tok == 0x10) { int n = r.U16(); r.Bytes(n * 3); }          // TVP_ORDER_UNIQUE
            else if (tok == 0x11) { int n = r.U16(); r.Bytes(n * 2); }     // TVP_COLUMN_ORDERING
            else break;                                                     // TVP_END_TOKEN
        }
        var ms = new MemoryStream();
        using (var json = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
        {
            json.WriteStartArray();
            while (r.U8() == 0x01)                                    // TVP_ROW_TOKEN ... TVP_END_TOKEN
            {
                json.WriteStartArray();
                foreach (var (t, sent) in cols) WriteJson(json, sent ? t.ReadValue(r) : null);
                json.WriteEndArray();
            }
            json.WriteEndArray();
        }
        return Encoding.UTF8.GetString(ms.ToArray());
    }

    static void WriteJson(Utf8JsonWriter w, object v)
    {
        switch (v)
        {
            case null: w.WriteNullValue(); break;
            case bool b: w.WriteBooleanValue(b); break;
            case byte or short or int or long: w.WriteNumberValue(Convert.ToInt64(v)); break;
            case float f: w.WriteNumberValue(f); break;
            case double d: w.WriteNumberValue(d); break;
            case decimal m: w.WriteNumberValue(m); break;
            case DateTime dt: w.WriteStringValue(dt.ToString(dt.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss.ffffff")); break;
            case TimeSpan ts: w.WriteStringValue(ts.ToString("c")); break;
            case byte[] bytes: w.WriteStringValue(Convert.ToHexString(bytes)); break;
            default: w.WriteStringValue(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)); break;
        }
    }
}
