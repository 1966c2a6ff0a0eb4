-- Assessments of the agency awaiting approval (AssessPayerAppSetUp, AssessNonAnnualPayerAsst): not approved, not
-- deleted, not yet approved by this user. AssessmentType 'NonAsst' lists the non-annual ones, 'AnnualAsst' the annual.
CREATE OR REPLACE PROCEDURE usp_PayerAssReposApprovals(IN UserID INT, IN MinID INT, IN InstitutionCode INT, IN AssessmentType VARCHAR(50))
BEGIN
    SELECT a.AssReposID, a.AssReposRefNo, a.TaxYearID, CAST(a.TaxYear AS SIGNED) AS TaxYear, a.Total, a.AgentName,
           a.IsApproved, a.CreatedByID, a.AgentID
    FROM AssessRepository a
    WHERE a.IsApproved = 0 AND a.IsDeleted = 0
      AND (MinID IS NULL OR a.MinID = MinID)
      AND (InstitutionCode IS NULL OR a.InstitutionCode = InstitutionCode)
      AND (AssessmentType IS NULL OR (AssessmentType = 'NonAsst' AND a.IsNonAnnual = 1)
           OR (AssessmentType = 'AnnualAsst' AND a.IsNonAnnual = 0))
      AND NOT EXISTS (SELECT 1 FROM AssessmentApprovalDetails ad
                      WHERE ad.AssReposID = a.AssReposID AND ad.ApprovalID = UserID)
    ORDER BY a.AssReposID;
END
