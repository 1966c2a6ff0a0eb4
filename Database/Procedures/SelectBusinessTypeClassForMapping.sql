-- The live business classes of a state.
CREATE OR REPLACE PROCEDURE SelectBusinessTypeClassForMapping(IN InstitutionCode INT)
BEGIN
    SELECT bc.BusinessClassId, bc.BusinessClassName
    FROM BusinessClass bc
    WHERE bc.IsDeleted = 0 AND (bc.InstitutionCode = InstitutionCode OR bc.InstitutionCode IS NULL)
    ORDER BY bc.BusinessClassName;
END
