CREATE OR REPLACE PROCEDURE SelectMinistryForMapRevenue(IN InstitutionCode INT)
BEGIN
    -- The live agencies of an institution, for agency pickers.
    SELECT m.MinID, m.MinName, m.MinistryCode
    FROM Ministry m
    WHERE m.InstitutionCode = InstitutionCode AND m.IsDeleted = 0
    ORDER BY m.MinName;
END
