-- Reversal requests of the agency awaiting its approval (PayerAssmtReversalApp); AssessmentType 'NonAsst' only the
-- non-annual assessments.
CREATE OR REPLACE PROCEDURE usp_PayerAssReposReversalApproval(IN UserID INT, IN MinID INT, IN ModuleID INT, IN InstitutionCode INT,
    IN AssessmentType VARCHAR(50))
BEGIN
    SELECT a.AssReposID, a.ReversalComment, a.AssReposRefNo, ty.Year, a.ReversalTypeID AS ReversalTypeId, a.ReversalType,
           a.Total, a.AgentName, a.AgentUTIN, a.MinID, a.IsApproved, a.AgentID
    FROM AssessRepository a
    JOIN TaxYear ty ON ty.TaxYearID = a.TaxYearID
    WHERE a.ReversalRequest = 1 AND a.HarmRequest = 0 AND a.IsReversed = 0
      AND (MinID IS NULL OR a.MinID = MinID)
      AND (InstitutionCode IS NULL OR a.InstitutionCode = InstitutionCode)
      AND (AssessmentType IS NULL OR (AssessmentType = 'NonAsst' AND a.IsNonAnnual = 1)
           OR (AssessmentType = 'AnnualAsst' AND a.IsNonAnnual = 0))
    ORDER BY a.AssReposID;
END
