CREATE OR REPLACE PROCEDURE usp_Frequency_InsertOrUpdate(IN FrequencyID INT, IN FrequencyName VARCHAR(100))
BEGIN
    IF FrequencyID IS NULL OR FrequencyID <= 0 THEN
        INSERT INTO Frequency (FrequencyName) VALUES (FrequencyName);
    ELSE
        UPDATE Frequency f SET f.FrequencyName = FrequencyName WHERE f.FrequencyID = FrequencyID;
    END IF;
END
