CREATE OR REPLACE PROCEDURE usp_StateUrl_Compare(IN StateUrlName VARCHAR(200))
BEGIN
    SELECT s.StateUrlName, i.InstitutionCode, i.StateID, i.StateName
    FROM StateUrl s
    JOIN Institution i ON i.InstitutionCode = s.InstitutionCode
    WHERE s.StateUrlName = StateUrlName AND s.IsDeleted = 0 AND i.IsDeleted = 0;
END
