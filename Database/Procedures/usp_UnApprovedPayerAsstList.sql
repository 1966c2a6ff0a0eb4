-- Assessments of the agency not approved yet (UnAppPayerAsstList); AssessmentType 'NonAsst' only the non-annual ones.
CREATE OR REPLACE PROCEDURE usp_UnApprovedPayerAsstList(IN MinID INT, IN InstitutionCode INT, IN AssessmentType VARCHAR(50))
BEGIN
    SELECT a.AssReposID, a.AssReposRefNo, a.TaxYearID, CAST(a.TaxYear AS SIGNED) AS TaxYear, a.Total, a.AgentName,
           a.AgentUTIN, a.IsApproved, a.ApprovalCount, a.AgentID
    FROM AssessRepository a
    WHERE a.IsApproved = 0 AND a.IsDeleted = 0
      AND (MinID IS NULL OR a.MinID = MinID)
      AND (InstitutionCode IS NULL OR a.InstitutionCode = InstitutionCode)
      AND (AssessmentType IS NULL OR (AssessmentType = 'NonAsst' AND a.IsNonAnnual = 1)
           OR (AssessmentType = 'AnnualAsst' AND a.IsNonAnnual = 0))
    ORDER BY a.AssReposID;
END
