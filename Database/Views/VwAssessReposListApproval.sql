-- Assessments with their tax year and agency, as approval and clearance lists show them.
CREATE VIEW VwAssessReposListApproval AS
SELECT a.AssReposID, a.AssReposRefNo, a.AgentID, a.AgentUTIN, a.AgentName,
       a.TaxYearID, ty.Year, a.TaxYear, a.Total,
       a.MinID, m.MinName, a.InstitutionCode, a.AssessmentType,
       a.IsApproved, a.ApprovalCount, a.MaxApprovedCount,
       a.IsDeleted, a.IsReversed, a.ReversalRequest,
       a.Createdby, a.CreatedByID, a.DateCreated
FROM AssessRepository a
JOIN TaxYear ty ON ty.TaxYearID = a.TaxYearID
LEFT JOIN Ministry m ON m.MinID = a.MinID;
