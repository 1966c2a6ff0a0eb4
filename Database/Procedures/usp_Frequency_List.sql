CREATE OR REPLACE PROCEDURE usp_Frequency_List(IN FrequencyID INT)
BEGIN
    SELECT f.FrequencyID, f.FrequencyName, f.FrequencyInterpretation
    FROM Frequency f
    WHERE FrequencyID IS NULL OR f.FrequencyID = FrequencyID
    ORDER BY f.FrequencyID;
END
