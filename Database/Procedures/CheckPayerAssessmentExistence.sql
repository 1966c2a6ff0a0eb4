-- ReAssessPayer, AssPayerSetUp, AdditionalPayerSetups: the state of the payer's latest assessment by the agency in the
-- tax year (no row: not assessed). The pages tell apart: live and approved, awaiting approval, reversal awaiting
-- approval (IsDeleted, IsApproved, ReversalRequest, not IsReversed) and reversed (all four set).
CREATE OR REPLACE PROCEDURE CheckPayerAssessmentExistence(IN InstitutionCode INT, IN AgentID BIGINT, IN TaxYearID INT,
    IN MinID INT)
BEGIN
    SELECT a.AssReposID, a.AssReposRefNo, a.AgentID, a.AgentUTIN, a.IsDeleted, a.IsApproved, a.IsReversed,
           a.HarmRequest, a.ReversalRequest
    FROM AssessRepository a
    WHERE a.AgentID = AgentID AND a.TaxYearID = TaxYearID AND a.MinID = MinID
      AND (InstitutionCode IS NULL OR a.InstitutionCode = InstitutionCode)
    ORDER BY a.AssReposID DESC
    LIMIT 1;
END
