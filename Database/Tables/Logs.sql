-- The Serilog MSSqlServer sink's table (stubs/Serilog.Sinks.MSSqlServer inserts; CMBSLog reads).
CREATE TABLE Logs (
    Id INT NOT NULL AUTO_INCREMENT,
    Message TEXT,
    MessageTemplate TEXT,
    Level VARCHAR(128),
    TimeStamp DATETIME,
    Exception TEXT,
    Properties TEXT,
    PRIMARY KEY (Id)
);
