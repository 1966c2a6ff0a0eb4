-- Removes a log row that has been dealt with (~/AppLogs). ErrID 1 when removed, 0 when there is no such row.
CREATE OR REPLACE PROCEDURE uspDeleteTreatedLogs(IN logId INT, OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    DELETE FROM Logs WHERE Id = logId;
    IF ROW_COUNT() > 0 THEN
        SET ErrID = 1, ErrMsg = 'Log removed successfully.';
    ELSE
        SET ErrID = 0, ErrMsg = 'The log does not exist.';
    END IF;
END
