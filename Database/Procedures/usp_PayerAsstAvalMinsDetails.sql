-- The approved live assessments of a payer by one agency in a tax year (PayerAsstPendClearMinis: none means the
-- agency's assessment is still pending).
CREATE OR REPLACE PROCEDURE usp_PayerAsstAvalMinsDetails(IN InstitutionCode INT, IN AgentUTIN VARCHAR(50), IN TaxYear VARCHAR(10),
    IN MinID INT)
BEGIN
    SELECT a.AssReposID, a.AssReposRefNo, a.AgentName, a.MinID, a.TaxYear, a.Total
    FROM AssessRepository a
    WHERE a.InstitutionCode = InstitutionCode AND a.AgentUTIN = AgentUTIN AND a.TaxYear = TaxYear AND a.MinID = MinID
      AND a.IsApproved = 1 AND a.IsDeleted = 0;
END
