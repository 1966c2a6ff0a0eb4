-- The live lines of each assessment with its header, payer and agency: the printed assessment.
CREATE VIEW VwAssessmentGenerate AS
SELECT a.AssReposID, a.AssReposRefNo, a.AgentID, a.AgentUTIN, a.AgentName, a.Salutation,
       a.RevLocAddress AS PayerAddress, a.TaxYearID, a.TaxYear,
       d.PayerAssDetailID, d.RevenueID, d.RevenueName, d.RevenueCode, d.Alias, d.RevenueRefNo,
       d.CategoryName, d.CategoryType, d.LocationName, d.RevLocAddress, d.Quantity,
       d.Amount, d.UnpaidLiabilities, d.Total_Liabilities,
       IFNULL(d.AmountPaid, 0) AS AmountPaid,
       IFNULL(d.OutStandingLiabilities, 0) AS OutStandingLiabilities,
       a.MinID, m.MinName, m.MinistryCode, a.InstitutionCode,
       a.IsApproved, a.IsReversed, a.SignatureSettings, d.Createdby, d.CreatedDate
FROM AssessRepository a
JOIN PayerAssessDetails d ON d.AssReposID = a.AssReposID AND d.IsDeleted = 0
LEFT JOIN Ministry m ON m.MinID = a.MinID;
