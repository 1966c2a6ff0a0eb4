-- The application log (~/AppLogs): the rows the Serilog sink writes into Logs, newest first.
CREATE OR REPLACE PROCEDURE uspRetrieveLogs()
BEGIN
    SELECT l.Id, l.Message, l.MessageTemplate, l.Level, l.TimeStamp, l.Exception, l.Properties
    FROM Logs l
    ORDER BY l.Id DESC;
END
