CREATE OR REPLACE PROCEDURE usp_Ministry_List(IN InstitutionCode INT)
BEGIN
    -- The live agencies of an institution (MinistryService.tblMinistry_List); all of them without one.
    SELECT m.MinID, m.MinName, m.MinistryCode, m.InstitutionCode, m.HarmonizedStatus
    FROM Ministry m
    WHERE m.IsDeleted = 0 AND (InstitutionCode IS NULL OR m.InstitutionCode = InstitutionCode)
    ORDER BY m.MinName;
END
