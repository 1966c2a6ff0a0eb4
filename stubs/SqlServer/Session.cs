// One client connection: PRELOGIN, LOGIN7, then SQL batches, RPCs and transaction requests, each
// handed to this connection's own MariaDB session and answered with TDS tokens.
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace SqlServerStandIn;

sealed record RpcParam(string Name, bool IsOutput, TypeInfo Type, object Value)
{
    public bool IsTvp => Type.Type == Tds.Tvp;
}

sealed class Session
{
    static int _counter;
    readonly TcpClient _client;
    readonly Settings _settings;
    readonly int _id = Interlocked.Increment(ref _counter);
    readonly BlockingCollection<Message> _inbox = new();
    readonly object _attentionLock = new();
    NetworkStream _stream;
    TdsWriter _w;
    MySqlConnection _db;
    string _loginDb;
    bool _inTran, _noCount;
    long _tranId;
    volatile bool _attention;
    volatile MySqlCommand _running;

    // T-SQL SET options with no MariaDB counterpart that matters here: accepted and ignored.
    static readonly HashSet<string> IgnoredSetOptions = new(StringComparer.OrdinalIgnoreCase)
    {
        "ANSI_NULLS", "ANSI_PADDING", "ANSI_WARNINGS", "ANSI_NULL_DFLT_ON", "ARITHABORT", "CONCAT_NULL_YIELDS_NULL",
        "QUOTED_IDENTIFIER", "NUMERIC_ROUNDABORT", "CURSOR_CLOSE_ON_COMMIT", "IMPLICIT_TRANSACTIONS", "TEXTSIZE",
        "LANGUAGE", "DATEFORMAT", "DATEFIRST", "XACT_ABORT", "LOCK_TIMEOUT", "DEADLOCK_PRIORITY", "FMTONLY", "NO_BROWSETABLE",
    };
    /// <summary>
    /// Each index is a TDS isolation level. Level 5, which is SNAPSHOT in SQL Server, runs here as
    /// MariaDB REPEATABLE READ, and 0 leaves the level unchanged.
    /// </summary>
    static readonly string[] IsolationLevels = { null, "READ UNCOMMITTED", "READ COMMITTED", "REPEATABLE READ", "SERIALIZABLE", "REPEATABLE READ" };

    public Session(TcpClient client, Settings settings) { _client = client; _settings = settings; }

    public void Run()
    {
        try
        {
            _client.NoDelay = true;
            _stream = _client.GetStream();
            _w = new TdsWriter(_stream) { Spid = (ushort)(50 + _id % 30000) };
            new Thread(ReadLoop) { IsBackground = true }.Start();
            foreach (var msg in _inbox.GetConsumingEnumerable())
            {
                if (msg.Type == Tds.Attention)
                {
                    lock (_attentionLock) if (_attention) { _attention = false; _w.EndMessage(attention: true); }
                    continue;
                }
                if (!Handle(msg)) break;
            }
        }
        catch (Exception ex) when (ex is IOException or SocketException or ObjectDisposedException) { }
        catch (Exception ex) { Log.Write(_id, "fatal: " + ex); }
        finally
        {
            try { _db?.Dispose(); } catch { }
            _client.Dispose();
            Log.Write(_id, "closed");
        }
    }

    void ReadLoop()
    {
        try
        {
            for (Message m; (m = Packets.Read(_stream)) != null;)
            {
                if (m.Type == Tds.Attention) { Log.Write(_id, "attention received"); _attention = true; try { _running?.Cancel(); } catch { } }
                _inbox.Add(m);
            }
        }
        catch { }
        finally { try { _running?.Cancel(); } catch { } _inbox.CompleteAdding(); }
    }

    /// <summary>Answers one request; false ends the connection.</summary>
    bool Handle(Message msg)
    {
        if (msg.Type == Tds.PreLogin) { PreLogin(); return true; }
        if (msg.Type == Tds.Login7) return Login(msg.Data);
        if (_db == null) return false;
        try
        {
            if (_db.State != System.Data.ConnectionState.Open) { _db.Close(); _db.Open(); }   // MariaDB dropped the session
            if ((msg.Status & (Tds.ResetConnection | Tds.ResetConnectionSkipTran)) != 0) ResetSession((msg.Status & Tds.ResetConnectionSkipTran) != 0);
            switch (msg.Type)
            {
                case Tds.SqlBatch:
                    {
                        var r = new TdsReader(msg.Data); r.SkipAllHeaders();
                        string text = r.RestAsUcs2();
                        Log.Write(_id, "batch: " + text);
                        if (!BulkCopyBatch(text)) RunBatch(text, new List<MySqlParameter>(), Tds.Done, null);
                        break;
                    }
                case Tds.Rpc: Rpc(msg.Data); break;
                case Tds.BulkLoad: BulkLoad(msg.Data); break;
                case Tds.TransactionManager: TransactionRequest(msg.Data); break;
                default: throw new NotSupportedException($"TDS message type {msg.Type} is not supported by this stand-in");
            }
        }
        catch (Exception ex) when (!_attention)
        {
            Log.Write(_id, "error: " + (ex is MySqlException ? ex.Message : ex.ToString()));
            // SqlException.Number receives MariaDB's error number and MariaDB's message, not the
            // number SQL Server would give for the same condition. Any failure that is not a
            // MariaDB one is reported as 50000.
            Error(ex is MySqlException me ? me.Number : 50000, ex.Message, null);
            _w.Done(Tds.Done, Tds.DoneError, 0, 0);
        }
        catch (Exception) { }
        lock (_attentionLock)
        {
            bool attention = _attention;
            _attention = false;
            _w.EndMessage(attention);
        }
        return true;
    }

    void PreLogin()
    {
        // VERSION 15.0.2000, ENCRYPTION = ENCRYPT_NOT_SUP, INSTOPT, MARS off.
        var options = new (byte token, byte[] data)[] { (0, new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }), (4, new byte[] { 0 }) };
        var b = new ByteBuf();
        int offset = options.Length * 5 + 1;
        foreach (var (token, data) in options)
        {
            b.U8(token); b.U8(offset >> 8); b.U8(offset); b.U8(0); b.U8(data.Length);
            offset += data.Length;
        }
        b.U8(0xFF);
        foreach (var (_, data) in options) b.Bytes(data);
        _w.Raw(b.ToArray());
    }

    bool Login(byte[] d)
    {
        var r = new TdsReader(d);
        string Field(int at) { r.Pos = at; int ib = r.U16(), cch = r.U16(); r.Pos = ib; return r.Chars(cch); }
        r.Pos = 8; int packetSize = r.I32();
        string user = Field(40), db = Field(68);
        r.Pos = 44; int pOff = r.U16(), pLen = r.U16();
        var pw = new byte[pLen * 2];
        for (int i = 0; i < pw.Length; i++) { int x = d[pOff + i] ^ 0xA5; pw[i] = (byte)((x << 4 | x >> 4) & 0xFF); }
        string password = Tds.Ucs2.GetString(pw);
        Log.Write(_id, $"login user={user} database={db} packetsize={packetSize}");
        try
        {
            var csb = new MySqlConnectionStringBuilder
            {
                Server = _settings.DbHost, Port = (uint)_settings.DbPort, UserID = user, Password = password, Database = db,
                AllowUserVariables = true, GuidFormat = MySqlGuidFormat.None, ConvertZeroDateTime = true,
                Pooling = false, DefaultCommandTimeout = 0, CharacterSet = "utf8mb4",
            };
            _db = new MySqlConnection(csb.ConnectionString);
            _db.Open();
        }
        catch (Exception ex)
        {
            Log.Write(_id, "login failed: " + ex.Message);
            // SQL Server leaves the reason for a failed login out of the message it sends the
            // client. Here MariaDB's error text is appended to the message.
            Error(18456, $"Login failed for user '{user}'. {ex.Message}", null, cls: 14);
            _w.Done(Tds.Done, Tds.DoneError, 0, 0);
            _w.EndMessage();
            return false;
        }
        _loginDb = db;
        // An empty login database is reported as master only in this ENVCHANGE. The MariaDB
        // session is opened with no default database.
        EnvChange(1, string.IsNullOrEmpty(db) ? "master" : db, "master");
        EnvChange(7, Tds.Collation, Array.Empty<byte>());
        EnvChange(2, "us_english", "");
        var ack = new ByteBuf();
        // The acknowledgment always names TDS 7.4, whatever version the client's LOGIN7 asked for.
        ack.U8(1); ack.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });  // TDS 7.4
        ack.BVarChar("Microsoft SQL Server"); ack.Bytes(new byte[] { 15, 0, 0x07, 0xD0 });
        WithLength(Tds.LoginAck, ack);
        int size = packetSize is >= 512 and <= 32767 ? packetSize : 4096;
        EnvChange(4, size.ToString(), "4096");
        _w.Done(Tds.Done, 0, 0, 0);
        _w.EndMessage();
        _w.PacketSize = size;
        return true;
    }

    void ResetSession(bool keepTransaction)
    {
        Log.Write(_id, "reset connection" + (keepTransaction ? " (keep transaction)" : ""));
        _noCount = false;
        _bulk = null;
        // With the keep-transaction flag, only NOCOUNT and a pending bulk copy are reset. No other
        // session state is cleared here.
        if (keepTransaction) return;
        _inTran = false;
        try { _db.ResetConnectionAsync().GetAwaiter().GetResult(); }  // rolls back, drops user variables and temporary tables
        catch (Exception) { _db.Close(); _db.Open(); }                // the MariaDB session was gone: start a new one
        if (!string.IsNullOrEmpty(_loginDb) && !string.Equals(_db.Database, _loginDb, StringComparison.OrdinalIgnoreCase)) _db.ChangeDatabase(_loginDb);
    }

    // ---- SQL text -------------------------------------------------------------------------------

    /// <summary>Runs each statement of a batch; stops at the first error. False if it stopped.</summary>
    bool RunBatch(string text, List<MySqlParameter> parameters, byte doneToken, string proc)
    {
        foreach (var stmt in SqlRewriter.Rewrite(text))
            if (_attention || !RunStatement(stmt, parameters, doneToken, proc)) return false;
        return true;
    }

    bool RunStatement(string stmt, List<MySqlParameter> parameters, byte doneToken, string proc)
    {
        if (SessionStatement(stmt, doneToken)) return true;
        using var cmd = new MySqlCommand(stmt, _db);
        foreach (var p in parameters) cmd.Parameters.Add(new MySqlParameter(p.ParameterName, p.Value));
        try
        {
            _running = cmd;
            using var reader = cmd.ExecuteReader();
            bool any = false;
            do
            {
                if (reader.FieldCount == 0) continue;
                any = true;
                var schema = reader.GetColumnSchema();
                var rows = new List<object[]>();
                // All rows are read before any is sent, because SqlType.ForColumn is given the
                // rows to choose each column's TDS type. SQL Server streams rows as it produces
                // them.
                while (reader.Read())
                {
                    if (_attention) return false;
                    var values = new object[reader.FieldCount];
                    reader.GetValues(values);
                    rows.Add(values);
                }
                var types = schema.Select((c, i) => SqlType.ForColumn((MySqlDbColumn)c, rows, i)).ToList();
                SendTable(schema.Select(c => c.ColumnName).ToList(), types, rows, doneToken);
            } while (reader.NextResult());
            if (!any)
                _w.Done(doneToken, (ushort)(_noCount || reader.RecordsAffected < 0 ? 0 : Tds.DoneCount), Tds.CmdDml, Math.Max(0, reader.RecordsAffected));
            return true;
        }
        catch (Exception) when (_attention) { return false; }
        catch (MySqlException ex)
        {
            Log.Write(_id, $"error {ex.Number}: {ex.Message}  [{stmt}]");
            Error(ex.Number, ex.Message, proc);
            _w.Done(doneToken, Tds.DoneError, 0, 0);
            return false;
        }
        finally { _running = null; }
    }

    void SendTable(List<string> names, List<SqlType> types, List<object[]> rows, byte doneToken)
    {
        var meta = new ByteBuf();
        meta.U8(Tds.ColMetadata); meta.U16(names.Count);
        // Every column is reported nullable with user type 0, whatever MariaDB's column allows.
        // SQL Server reports each column's real nullability.
        for (int i = 0; i < names.Count; i++)
        {
            meta.U32(0); meta.U16(0x0001);                           // user type; flags: nullable
            types[i].WriteTypeInfo(meta);
            meta.BVarChar(names[i]);
        }
        _w.Token(meta.ToArray());
        foreach (var row in rows)
        {
            var b = new ByteBuf();
            b.U8(Tds.Row);
            for (int i = 0; i < row.Length; i++) types[i].WriteValue(b, row[i]);
            _w.Token(b.ToArray());
        }
        _w.Done(doneToken, (ushort)(_noCount ? 0 : Tds.DoneCount), Tds.CmdSelect, rows.Count);
    }

    static readonly Regex SetOption = new(@"^SET\s+(\w+)\b", RegexOptions.IgnoreCase);
    static readonly Regex TranStatement = new(@"^(?:(BEGIN)\s+TRAN(?:SACTION)?(?:\s+\w+)?|(COMMIT)(?:\s+(?:TRAN|TRANSACTION|WORK))?(?:\s+\w+)?|(ROLLBACK)(?:\s+(?:TRAN|TRANSACTION|WORK))?(?:\s+(\w+))?|(SAVE)\s+TRAN(?:SACTION)?\s+(\w+))$", RegexOptions.IgnoreCase);

    /// <summary>T-SQL session statements: SET options, and transaction statements (which need ENVCHANGE tokens).</summary>
    bool SessionStatement(string stmt, byte doneToken)
    {
        var set = SetOption.Match(stmt);
        if (set.Success && set.Groups[1].Value.Equals("NOCOUNT", StringComparison.OrdinalIgnoreCase))
        {
            _noCount = stmt.TrimEnd().EndsWith("ON", StringComparison.OrdinalIgnoreCase);
            _w.Done(doneToken, 0, 0, 0);
            return true;
        }
        if (set.Success && IgnoredSetOptions.Contains(set.Groups[1].Value)) { _w.Done(doneToken, 0, 0, 0); return true; }
        var t = TranStatement.Match(stmt);
        if (!t.Success) return false;
        // BEGIN runs START TRANSACTION, which in MariaDB commits any open transaction, whereas SQL
        // Server nests it and raises @@TRANCOUNT. COMMIT or ROLLBACK with no transaction open
        // gives no error here, unlike SQL Server.
        if (t.Groups[1].Success) BeginTransaction(0);
        else if (t.Groups[2].Success) EndTransaction(commit: true);
        else if (t.Groups[3].Success && t.Groups[4].Success) Exec($"ROLLBACK TO SAVEPOINT `{t.Groups[4].Value}`");
        else if (t.Groups[3].Success) EndTransaction(commit: false);
        else Exec($"SAVEPOINT `{t.Groups[6].Value}`");
        _w.Done(doneToken, 0, 0, 0);
        return true;
    }

    // ---- RPC ------------------------------------------------------------------------------------

    void Rpc(byte[] data)
    {
        var r = new TdsReader(data);
        r.SkipAllHeaders();
        while (!r.End)
        {
            int nameLen = r.U16();
            // SQL Server accepts several procedure ids in place of a name, but only id 10,
            // sp_executesql, is run here. Any other id becomes a name no procedure has, which ends
            // in error 2812.
            string proc = nameLen == 0xFFFF ? (r.U16() == 10 ? "sp_executesql" : "#unsupported system procedure") : r.Chars(nameLen);
            r.U16();                                                  // option flags
            var ps = new List<RpcParam>();
            while (!r.End && r.Peek is not (0x80 or 0xFE or 0xFF))
            {
                string name = r.BVarChar();
                byte status = r.U8();
                var type = TypeInfo.Read(r);
                ps.Add(new RpcParam(name, (status & 0x01) != 0, type, type.ReadValue(r)));
            }
            if (!r.End) r.U8();                                       // batch separator
            Log.Write(_id, $"rpc {proc}(" + string.Join(", ", ps.Select(p => $"{p.Name}{(p.IsOutput ? " out" : "")}={Show(p.Value)}")) + ")");
            CallProcedure(proc, ps);
            if (_attention) return;
        }
    }

    static string Show(object v) => v == null ? "NULL" : v is string s ? "'" + (s.Length > 200 ? s[..200] + "..." : s) + "'" : SqlType.ToText(v);

    void CallProcedure(string procText, List<RpcParam> ps)
    {
        var parts = Regex.Matches(procText, @"\[([^\]]*)\]|""([^""]*)""|`([^`]*)`|([^.]+)").Select(m => m.Value.Trim('[', ']', '"', '`', ' ')).ToList();
        string name = parts.Count > 0 ? parts[^1].Split(';')[0] : "";
        // Only the database part of a multi-part name is used. The schema part is dropped, so any
        // schema finds the same MariaDB procedure.
        string catalog = parts.Count >= 3 && parts[^3] != "" ? parts[^3] : _db.Database;
        bool ok;
        if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
        {
            // The second parameter, the parameter declarations, is skipped. Values go to MariaDB
            // by name and are not checked against those declarations as SQL Server checks them.
            string text = ps.Count > 0 ? ps[0].Value as string ?? "" : "";
            var values = ps.Skip(2).Select(p => new MySqlParameter(p.Name, DbValue(p.Value))).ToList();
            ok = RunBatch(text, values, Tds.DoneInProc, null);
            if (ok) ReturnStatus(0);
        }
        else if (name.Equals("sp_procedure_params_100_managed", StringComparison.OrdinalIgnoreCase) || name.Equals("sp_procedure_params_managed", StringComparison.OrdinalIgnoreCase))
        {
            string target = ps.FirstOrDefault(p => p.Name.Equals("@procedure_name", StringComparison.OrdinalIgnoreCase))?.Value as string ?? "";
            ok = DescribeParameters(catalog, target);
            ReturnStatus(0);
        }
        else ok = ExecuteProcedure(catalog, name, ps);                // writes its own RETURNSTATUS and RETURNVALUEs
        if (_attention) return;
        _w.Done(Tds.DoneProc, ok ? (ushort)0 : Tds.DoneError, 0, 0);
    }

    static object DbValue(object v) => v ?? DBNull.Value;

    /// <summary>The procedure's parameters in order; null if there is no such procedure.</summary>
    (string schema, string name, List<ProcParam> ps)? LoadProcedure(string catalog, string name)
    {
        using var cmd = new MySqlCommand(@"SELECT r.ROUTINE_SCHEMA, r.ROUTINE_NAME, p.PARAMETER_NAME, p.PARAMETER_MODE, p.DATA_TYPE, p.DTD_IDENTIFIER,
                p.CHARACTER_MAXIMUM_LENGTH, p.NUMERIC_PRECISION, p.NUMERIC_SCALE
            FROM information_schema.ROUTINES r
            LEFT JOIN information_schema.PARAMETERS p ON p.SPECIFIC_SCHEMA = r.ROUTINE_SCHEMA AND p.SPECIFIC_NAME = r.ROUTINE_NAME
                AND p.ROUTINE_TYPE = 'PROCEDURE' AND p.ORDINAL_POSITION > 0
            WHERE r.ROUTINE_SCHEMA = @db AND r.ROUTINE_NAME = @name AND r.ROUTINE_TYPE = 'PROCEDURE'
            ORDER BY p.ORDINAL_POSITION", _db);
        cmd.Parameters.AddWithValue("@db", catalog ?? "");
        cmd.Parameters.AddWithValue("@name", name);
        using var r = cmd.ExecuteReader();
        string schema = null, routine = null;
        var ps = new List<ProcParam>();
        long? L(int i) => r.IsDBNull(i) ? null : Convert.ToInt64(r.GetValue(i));
        while (r.Read())
        {
            schema = r.GetString(0); routine = r.GetString(1);
            if (!r.IsDBNull(2)) ps.Add(new ProcParam(r.GetString(2), r.GetString(3), r.GetString(4), r.GetString(5), L(6), L(7), L(8)));
        }
        return routine == null ? null : (schema, routine, ps);
    }

    /// <summary>
    /// What SqlCommandBuilder.DeriveParameters reads from sp_procedure_params_100_managed (and from
    /// sp_procedure_params_managed, the pre-2008 shape: DATA_TYPE as an OLE DB type plus TYPE_NAME).
    /// </summary>
    bool DescribeParameters(string catalog, string procName)
    {
        var found = LoadProcedure(catalog, procName);
        var s = SqlType.NVarChar(128);
        var names = new List<string> { "PROCEDURE_CATALOG", "PROCEDURE_SCHEMA", "PROCEDURE_NAME", "PARAMETER_NAME", "ORDINAL_POSITION", "PARAMETER_TYPE",
            "DATA_TYPE", "MANAGED_DATA_TYPE", "CHARACTER_MAXIMUM_LENGTH", "NUMERIC_PRECISION", "NUMERIC_SCALE", "TYPE_CATALOG_NAME", "TYPE_SCHEMA_NAME",
            "TYPE_NAME", "UDT_CATALOG", "UDT_SCHEMA", "UDT_NAME", "XML_CATALOGNAME", "XML_SCHEMANAME", "XML_SCHEMACOLLECTIONNAME", "SS_DATETIME_PRECISION" };
        var i16 = SqlType.Int(2);
        var types = new List<SqlType> { s, s, s, s, i16, i16, i16, i16, SqlType.Int(4), i16, i16, s, s, s, s, s, s, s, s, s, SqlType.Int(4) };
        var rows = new List<object[]>();
        // The schema is always reported as dbo, whatever MariaDB schema holds the procedure.
        if (found is var (schema, routine, ps))
        {
            // SQL Server lists the return value first; OUTPUT parameters are reported as input/output (2).
            rows.Add(new object[] { catalog, "dbo", routine, "@RETURN_VALUE", (short)0, (short)4, (short)3, (short)8, null, (short)10, (short)0, null, null, "int", null, null, null, null, null, null, null });
            for (int i = 0; i < ps.Count; i++)
            {
                var (dbType, oleDb, typeName, size, tds) = ps[i].Map();
                rows.Add(new object[] { catalog, "dbo", routine, "@" + ps[i].Name, (short)(i + 1), (short)(ps[i].IsOutput ? 2 : 1), oleDb, dbType, size,
                    tds.Type == Tds.DecimalN ? tds.Precision : null, tds.Type == Tds.DecimalN ? tds.Scale : null, null, null, typeName, null, null, null, null, null, null, null });
            }
        }
        SendTable(names, types, rows, Tds.DoneInProc);
        return true;
    }

    /// <summary>CALL of a MariaDB procedure: RPC parameters matched by name, OUT/INOUT values sent back as RETURNVALUE tokens.</summary>
    bool ExecuteProcedure(string catalog, string name, List<RpcParam> ps)
    {
        var found = LoadProcedure(catalog, name);
        if (found is not var (schema, routine, meta))
        {
            Error(2812, $"Could not find stored procedure '{name}'.", name);
            return false;
        }
        var unknown = ps.FirstOrDefault(p => !meta.Any(m => Same(p.Name, m.Name)));
        if (unknown != null)
        {
            Error(8145, $"{unknown.Name} is not a parameter for procedure {routine}.", routine);
            return false;
        }
        var args = new List<string>();
        var sets = new List<string>();
        var values = new List<MySqlParameter>();
        var outputs = new List<(int ordinal, RpcParam client, ProcParam param, string variable)>();
        for (int i = 0; i < meta.Count; i++)
        {
            // A name can come twice (discovered as nvarchar(max) with no value, then added as a TVP): the TVP or the non-null value wins.
            var same = ps.Where(p => Same(p.Name, meta[i].Name)).ToList();
            var client = same.OrderByDescending(p => p.IsTvp).ThenByDescending(p => p.Value != null).FirstOrDefault();
            // A procedure parameter the client does not send is passed as NULL. SQL Server instead
            // raises error 201 when a parameter with no default is missing.
            values.Add(new MySqlParameter("@p" + i, DbValue(client?.Value)));
            if (!meta[i].IsOutput) { args.Add("@p" + i); continue; }
            string variable = "@__out" + i;
            args.Add(variable);
            sets.Add(meta[i].Mode == "INOUT" ? $"{variable} = @p{i}" : $"{variable} = NULL");
            var wanted = same.FirstOrDefault(p => p.IsOutput);
            if (wanted != null) outputs.Add((ps.IndexOf(wanted), wanted, meta[i], variable));
        }
        if (sets.Count > 0) Exec("SET " + string.Join(", ", sets), values);
        if (!RunStatement($"CALL `{schema}`.`{routine}`({string.Join(", ", args)})", values, Tds.DoneInProc, routine)) return false;
        object[] outValues = Array.Empty<object>();
        if (outputs.Count > 0)
        {
            using var cmd = new MySqlCommand("SELECT " + string.Join(", ", outputs.Select(o => o.variable)), _db);
            using var r = cmd.ExecuteReader();
            r.Read();
            outValues = new object[r.FieldCount];
            r.GetValues(outValues);
        }
        // The return status is always 0, since a MariaDB procedure returns no value, whereas SQL
        // Server sends the procedure's RETURN value.
        ReturnStatus(0);
        for (int k = 0; k < outputs.Count; k++)
        {
            var tds = outputs[k].param.Map().tds;
            var b = new ByteBuf();
            b.U8(Tds.ReturnValue); b.U16(outputs[k].ordinal); b.BVarChar(outputs[k].client.Name); b.U8(0x01);
            b.U32(0); b.U16(0x0001);
            tds.WriteTypeInfo(b);
            tds.WriteValue(b, outValues[k]);
            _w.Token(b.ToArray());
        }
        return true;
    }

    static bool Same(string rpcName, string procParam) => rpcName.TrimStart('@').Equals(procParam, StringComparison.OrdinalIgnoreCase);

    // ---- SqlBulkCopy ----------------------------------------------------------------------------
    // SqlBulkCopy first asks for the target's columns (a fixed batch: @@trancount, the table's metadata,
    // sp_tablecollations_100), then announces "insert bulk T ([col] type, ...)", then sends the rows as
    // a BULK LOAD message (COLMETADATA, ROWs, DONE). The rows go to MariaDB as multi-row INSERTs.

    static readonly Regex BulkMetadata = new(@"^select @@trancount; SET FMTONLY ON select \* from (.+?) SET FMTONLY OFF\b", RegexOptions.IgnoreCase | RegexOptions.Singleline);
    /// <summary>
    /// Hints in the with (...) part, which SqlBulkCopyOptions such as CHECK_CONSTRAINTS or TABLOCK
    /// produce, are matched and dropped. SQL Server applies them.
    /// </summary>
    static readonly Regex InsertBulk = new(@"^insert bulk (.+?) \((.*)\)(?: with \(.*\))?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
    (string table, List<string> columns)? _bulk;

    bool BulkCopyBatch(string text)
    {
        var m = BulkMetadata.Match(text);
        if (m.Success)
        {
            string table = SqlRewriter.Rewrite(m.Groups[1].Value)[0];
            var parts = table.Split('.').Select(p => p.Trim('`')).ToList();
            var where = new List<MySqlParameter> { new("@t", parts[^1]), new("@db", parts.Count > 1 ? parts[0] : _db.Database) };
            // @@in_transaction is only 0 or 1, not SQL Server's nesting count. The collation
            // columns are always NULL.
            _ = RunStatement("SELECT @@in_transaction AS trancount", new(), Tds.Done, null)
                && RunStatement($"SELECT * FROM {table} LIMIT 0", new(), Tds.Done, null)
                && RunStatement(@"SELECT ORDINAL_POSITION AS colid, COLUMN_NAME AS name, CAST(NULL AS BINARY(5)) AS tds_collation, CAST(NULL AS CHAR(128)) AS collation
                    FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = @db AND TABLE_NAME = @t ORDER BY ORDINAL_POSITION", where, Tds.Done, null);
            return true;
        }
        m = InsertBulk.Match(text);
        if (!m.Success) return false;
        var columns = Regex.Matches(m.Groups[2].Value, @"\[((?:[^\]]|\]\])+)\]\s+\w").Select(c => c.Groups[1].Value.Replace("]]", "]")).ToList();
        _bulk = (SqlRewriter.Rewrite(m.Groups[1].Value)[0], columns);
        _w.Done(Tds.Done, 0, 0, 0);
        return true;
    }

    void BulkLoad(byte[] data)
    {
        if (_bulk is not var (table, columns)) throw new InvalidOperationException("Bulk load data came without an insert bulk statement.");
        _bulk = null;
        var r = new TdsReader(data);
        if (r.U8() != Tds.ColMetadata) throw new NotSupportedException("Bulk load data must start with COLMETADATA.");
        var types = new TypeInfo[r.U16()];
        for (int i = 0; i < types.Length; i++) { r.U32(); r.U16(); types[i] = TypeInfo.Read(r); r.BVarChar(); }
        var rows = new List<object[]>();
        while (!r.End && r.Peek == Tds.Row) { r.U8(); rows.Add(types.Select(t => t.ReadValue(r)).ToArray()); }
        Log.Write(_id, $"bulk load {rows.Count} rows into {table}");
        long inserted = 0;
        foreach (var chunk in rows.Chunk(500))
        {
            using var cmd = new MySqlCommand { Connection = _db };
            var tuples = new List<string>();
            for (int i = 0; i < chunk.Length; i++)
            {
                var names = new List<string>();
                for (int j = 0; j < chunk[i].Length; j++) { names.Add($"@b{i}_{j}"); cmd.Parameters.AddWithValue(names[^1], DbValue(chunk[i][j])); }
                tuples.Add("(" + string.Join(", ", names) + ")");
            }
            cmd.CommandText = $"INSERT INTO {table} ({string.Join(", ", columns.Select(c => $"`{c}`"))}) VALUES {string.Join(", ", tuples)}";
            inserted += cmd.ExecuteNonQuery();
        }
        _w.Done(Tds.Done, Tds.DoneCount, 0, inserted);
    }

    // ---- transactions ---------------------------------------------------------------------------

    void TransactionRequest(byte[] data)
    {
        var r = new TdsReader(data);
        r.SkipAllHeaders();
        int type = r.U16();
        Log.Write(_id, "transaction request " + type switch { 5 => "begin", 7 => "commit", 8 => "rollback", 9 => "save", _ => type.ToString() });
        switch (type)
        {
            case 5: { int iso = r.U8(); r.BVarChar(); BeginTransaction(iso); break; }
            case 7: case 8:
                {
                    string name = r.BVarChar();
                    int flags = r.U8();
                    if (type == 8 && name != "") Exec($"ROLLBACK TO SAVEPOINT `{name}`");
                    else EndTransaction(commit: type == 7);
                    if ((flags & 1) != 0) { int iso = r.U8(); r.BVarChar(); BeginTransaction(iso); }
                    break;
                }
            case 9: Exec($"SAVEPOINT `{r.BVarChar()}`"); break;
            // Any other request type, such as those for distributed transactions, is refused with
            // an error, whereas SQL Server serves them.
            default: throw new NotSupportedException($"transaction manager request {type} is not supported by this stand-in");
        }
        _w.Done(Tds.Done, 0, 0, 0);
    }

    void BeginTransaction(int isolation)
    {
        if (isolation > 0 && isolation < IsolationLevels.Length) Exec("SET TRANSACTION ISOLATION LEVEL " + IsolationLevels[isolation]);
        Exec("START TRANSACTION");
        _inTran = true;
        EnvChange(8, BitConverter.GetBytes(++_tranId), Array.Empty<byte>());
    }

    void EndTransaction(bool commit)
    {
        Exec(commit ? "COMMIT" : "ROLLBACK");
        if (!_inTran) return;
        _inTran = false;
        EnvChange((byte)(commit ? 9 : 10), Array.Empty<byte>(), BitConverter.GetBytes(_tranId));
    }

    void Exec(string sql, List<MySqlParameter> parameters = null)
    {
        using var cmd = new MySqlCommand(sql, _db);
        foreach (var p in parameters ?? new()) cmd.Parameters.Add(new MySqlParameter(p.ParameterName, p.Value));
        cmd.ExecuteNonQuery();
    }

    // ---- tokens ---------------------------------------------------------------------------------

    void Error(int number, string message, string proc, int cls = 16)
    {
        var b = new ByteBuf();
        // State and line number are always 1, and the server name is this machine's. SQL Server
        // reports the failing line within the batch.
        b.I32(number); b.U8(1); b.U8(cls); b.UsVarChar(message); b.BVarChar(Environment.MachineName); b.BVarChar(proc ?? ""); b.I32(1);
        WithLength(Tds.Error, b);
    }

    void ReturnStatus(int value) { var b = new ByteBuf(); b.U8(Tds.ReturnStatus); b.I32(value); _w.Token(b.ToArray()); }

    void EnvChange(byte type, string newValue, string oldValue)
    {
        var b = new ByteBuf(); b.U8(type); b.BVarChar(newValue); b.BVarChar(oldValue); WithLength(Tds.EnvChange, b);
    }

    void EnvChange(byte type, byte[] newValue, byte[] oldValue)
    {
        var b = new ByteBuf(); b.U8(type); b.BVarByte(newValue); b.BVarByte(oldValue); WithLength(Tds.EnvChange, b);
    }

    void WithLength(byte token, ByteBuf body)
    {
        var b = new ByteBuf(); b.U8(token); b.U16((int)body.Length); b.Bytes(body.ToArray());
        _w.Token(b.ToArray());
    }
}
