-- The live agencies of a state, for the agency lists of the mapping pages.
CREATE OR REPLACE PROCEDURE SelectMinistryForMapRevenue(IN InstitutionCode INT)
BEGIN
    SELECT m.MinID, m.MinName, m.MinistryCode
    FROM Ministry m
    WHERE m.IsDeleted = 0 AND m.InstitutionCode = InstitutionCode
    ORDER BY m.MinName;
END
