CREATE OR REPLACE PROCEDURE usp_Frequency_Delete(IN FrequencyID INT)
BEGIN
    DELETE f FROM Frequency f WHERE f.FrequencyID = FrequencyID;
END
