// Stand-in for Microsoft SQL Server for ConsolidatedBillingSystem, over MariaDB. The app reaches SQL
// Server only through System.Data.SqlClient; this small TDS 7.4 server takes those connections on
// 127.0.0.1:1433 (no TLS), opens one MariaDB session per connection with the login's user, password
// and database, and hands every request on: SQL batches (with the few T-SQL spellings the app uses
// rewritten), stored-procedure RPCs with output parameters and table-valued parameters (as JSON),
// sp_executesql, the parameter discovery that SqlCommandBuilder.DeriveParameters asks for,
// transactions and SqlBulkCopy. Every row comes from MariaDB.
//
// Usage: dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll [--port 1433] [--listen 127.0.0.1] [--mariadb-host 127.0.0.1] [--mariadb-port 3307]
// Environment: TDS_PORT, TDS_LISTEN, MARIADB_HOST, MARIADB_PORT; TDS_LOG=1 logs one line per request to stderr.
using System.Net;
using System.Net.Sockets;

namespace SqlServerStandIn;

sealed record Settings(string Listen, int Port, string DbHost, int DbPort)
{
    public static Settings From(string[] args)
    {
        string Get(string arg, string env, string fallback)
        {
            int i = Array.IndexOf(args, arg);
            return i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable(env) is { Length: > 0 } v ? v : fallback;
        }
        return new Settings(Get("--listen", "TDS_LISTEN", "127.0.0.1"), int.Parse(Get("--port", "TDS_PORT", "1433")),
            Get("--mariadb-host", "MARIADB_HOST", "127.0.0.1"), int.Parse(Get("--mariadb-port", "MARIADB_PORT", "3307")));
    }
}

static class Log
{
    static readonly bool Enabled = Environment.GetEnvironmentVariable("TDS_LOG") is "1" or "true";
    static readonly object Gate = new();
    public static void Write(int session, string line)
    {
        if (!Enabled) return;
        lock (Gate) Console.Error.WriteLine($"{DateTime.Now:HH:mm:ss.fff} [{session}] {line.ReplaceLineEndings(" ")}");
    }
}

static class Program
{
    static void Main(string[] args)
    {
        var settings = Settings.From(args);
        var listener = new TcpListener(IPAddress.Parse(settings.Listen), settings.Port);
        listener.Start();
        Console.Error.WriteLine($"SQL Server stand-in listening on {settings.Listen}:{settings.Port}, MariaDB at {settings.DbHost}:{settings.DbPort}");
        while (true)
        {
            var client = listener.AcceptTcpClient();
            new Thread(new Session(client, settings).Run) { IsBackground = true }.Start();
        }
    }
}
