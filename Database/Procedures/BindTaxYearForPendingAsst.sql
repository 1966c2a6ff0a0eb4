-- The tax years for the pending-assessment status page: those with live assessments first, the latest first.
CREATE OR REPLACE PROCEDURE BindTaxYearForPendingAsst()
BEGIN
    SELECT ty.TaxYearID, ty.Year
    FROM TaxYear ty
    WHERE ty.IsDeleted = 0
    ORDER BY EXISTS (SELECT 1 FROM AssessRepository a WHERE a.TaxYearID = ty.TaxYearID AND a.IsDeleted = 0) DESC, ty.Year DESC;
END
