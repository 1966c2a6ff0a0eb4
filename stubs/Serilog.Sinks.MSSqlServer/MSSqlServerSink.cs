// Stand-in for Serilog.Sinks.MSSqlServer. The served sink needs Microsoft.Data.SqlClient, whose
// native SNI layer is Windows-only under Mono, and writes with SqlBulkCopy, which the project's SQL
// Server stand-in does not take. This one keeps WriteTo.MSSqlServer(...) with the parameters the
// project passes and inserts each event at once as one row of [schemaName].[tableName] through
// System.Data.SqlClient, with a parameterised INSERT into the real sink's default columns:
// Message, MessageTemplate, Level, TimeStamp, Exception, Properties (Id is the table's identity).
//
// Not kept: batching (batchPostingLimit and period are accepted; each event is written when it is
// logged, so nothing waits in a buffer of a logger that is never disposed), autoCreateSqlTable (the
// Logs table is part of the project's database) and custom column sets (columnOptions).
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Xml;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Debugging;
using Serilog.Events;
using Serilog.Sinks.MSSqlServer;

namespace Serilog
{
    public static class LoggerConfigurationMSSqlServerExtensions
    {
        public static LoggerConfiguration MSSqlServer(
            this LoggerSinkConfiguration loggerConfiguration,
            string connectionString,
            string tableName,
            LogEventLevel restrictedToMinimumLevel = LevelAlias.Minimum,
            int batchPostingLimit = 50,
            TimeSpan? period = null,
            IFormatProvider formatProvider = null,
            bool autoCreateSqlTable = false,
            ColumnOptions columnOptions = null,
            string schemaName = "dbo")
        {
            if (loggerConfiguration == null) throw new ArgumentNullException(nameof(loggerConfiguration));
            if (string.IsNullOrEmpty(connectionString)) throw new ArgumentNullException(nameof(connectionString));
            if (string.IsNullOrEmpty(tableName)) throw new ArgumentNullException(nameof(tableName));
            var sink = new MSSqlServerSink(connectionString, tableName, string.IsNullOrEmpty(schemaName) ? "dbo" : schemaName, formatProvider);
            return loggerConfiguration.Sink(sink, restrictedToMinimumLevel);
        }
    }
}

namespace Serilog.Sinks.MSSqlServer
{
    /// <summary>Accepted for the real sink's signature; the column set here is always the default one.</summary>
    public class ColumnOptions
    {
    }

    public class MSSqlServerSink : ILogEventSink
    {
        private readonly string _connectionString;
        private readonly string _insert;
        private readonly IFormatProvider _formatProvider;

        public MSSqlServerSink(string connectionString, string tableName, string schemaName, IFormatProvider formatProvider)
        {
            _connectionString = connectionString;
            _formatProvider = formatProvider;
            _insert = "INSERT INTO " + Quote(schemaName) + "." + Quote(tableName)
                + " ([Message], [MessageTemplate], [Level], [TimeStamp], [Exception], [Properties])"
                + " VALUES (@Message, @MessageTemplate, @Level, @TimeStamp, @Exception, @Properties)";
        }

        public void Emit(LogEvent logEvent)
        {
            // Logging never fails the caller: the reason goes to Serilog's SelfLog.
            try
            {
                using (var connection = new SqlConnection(_connectionString))
                using (var command = new SqlCommand(_insert, connection))
                {
                    // Sizes are left to SqlClient, as the project's AddWithValue calls leave them:
                    // nvarchar(4000), or nvarchar(max) for a longer value.
                    command.Parameters.Add("@Message", SqlDbType.NVarChar).Value = logEvent.RenderMessage(_formatProvider);
                    command.Parameters.Add("@MessageTemplate", SqlDbType.NVarChar).Value = logEvent.MessageTemplate.Text;
                    command.Parameters.Add("@Level", SqlDbType.NVarChar).Value = logEvent.Level.ToString();
                    command.Parameters.Add("@TimeStamp", SqlDbType.DateTime).Value = logEvent.Timestamp.LocalDateTime;
                    command.Parameters.Add("@Exception", SqlDbType.NVarChar).Value = (object)logEvent.Exception?.ToString() ?? DBNull.Value;
                    command.Parameters.Add("@Properties", SqlDbType.NVarChar).Value = PropertiesXml(logEvent);
                    connection.Open();
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                SelfLog.WriteLine("Unable to write a log event to the database: {0}", ex);
            }
        }

        /// <summary>The real sink's default Properties column: &lt;properties&gt;&lt;property key='..'&gt;value&lt;/property&gt;...</summary>
        private string PropertiesXml(LogEvent logEvent)
        {
            var text = new StringBuilder();
            using (var xml = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment }))
            {
                xml.WriteStartElement("properties");
                foreach (var property in logEvent.Properties)
                {
                    xml.WriteStartElement("property");
                    xml.WriteAttributeString("key", property.Key);
                    string value = property.Value is ScalarValue scalar
                        ? Convert.ToString(scalar.Value, _formatProvider ?? System.Globalization.CultureInfo.InvariantCulture)
                        : property.Value.ToString(null, _formatProvider);
                    xml.WriteString(value ?? string.Empty);
                    xml.WriteEndElement();
                }
                xml.WriteEndElement();
            }
            return text.ToString();
        }

        private static string Quote(string name) => "[" + name.Replace("]", "]]") + "]";
    }
}
