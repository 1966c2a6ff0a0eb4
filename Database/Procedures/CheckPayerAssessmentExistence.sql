-- The payer's live (else latest) assessment by the agency for a tax year, with its state (deleted, approved, reversed,
-- reversal requested, harmonization requested); no row when the payer has none.
CREATE OR REPLACE PROCEDURE CheckPayerAssessmentExistence(IN InstitutionCode INT, IN AgentID BIGINT, IN TaxYearID INT,
    IN MinID INT)
BEGIN
    SELECT a.AssReposID, a.AssReposRefNo, a.AgentID, a.AgentUTIN, a.IsDeleted, a.IsApproved, a.IsReversed,
           a.HarmRequest, a.ReversalRequest
    FROM AssessRepository a
    WHERE a.AgentID = AgentID AND a.TaxYearID = TaxYearID AND a.MinID = MinID AND a.InstitutionCode = InstitutionCode
    ORDER BY a.IsDeleted, a.AssReposID DESC
    LIMIT 1;
END
