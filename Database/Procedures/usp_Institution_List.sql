CREATE OR REPLACE PROCEDURE usp_Institution_List(IN InstitutionCode INT)
BEGIN
    SELECT i.InstitutionCode, i.StateName, i.StateID, i.DateEntered, i.IsDeleted
    FROM Institution i
    WHERE i.IsDeleted = 0 AND (InstitutionCode IS NULL OR i.InstitutionCode = InstitutionCode)
    ORDER BY i.StateName;
END
