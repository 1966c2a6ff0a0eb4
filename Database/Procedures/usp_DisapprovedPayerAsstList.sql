-- Disapproved assessments of the institution, of one agency or (MinID NULL) of every agency, latest first
-- (DisapprovedAssessments, through ~/api/assessment/GetDisapprovedAssessments).
CREATE OR REPLACE PROCEDURE usp_DisapprovedPayerAsstList(IN InstitutionCode INT, IN MinID INT)
BEGIN
    SELECT a.AssReposID, a.AssReposRefNo, a.TaxYear, a.AgentUTIN, a.AgentName, m.MinName, a.Total, a.DisapproveComment,
           a.DeletedBy AS DisapprovedBy, a.DateDeleted AS DateDisapproved
    FROM AssessRepository a
    LEFT JOIN Ministry m ON m.MinID = a.MinID
    WHERE a.InstitutionCode = InstitutionCode AND (MinID IS NULL OR a.MinID = MinID)
      AND a.IsDeleted = 1 AND a.IsApproved = 0 AND a.DisapproveComment IS NOT NULL
    ORDER BY a.DateDeleted DESC, a.AssReposID DESC;
END
