-- Each assessment with its agency's name and the sums of its live lines (paid, outstanding).
CREATE VIEW VwAssReposSummary AS
SELECT a.AssReposID, a.AssReposRefNo, a.AgentID, a.AgentUTIN, a.AgentName,
       a.TaxYearID, a.TaxYear, a.TotalAmount, a.UnpaidLiabilities, a.Total,
       IFNULL(d.AmountPaid, 0) AS AmountPaid,
       IFNULL(d.OutStandingLiabilities, a.Total) AS OutStandingLiabilities,
       a.MinID, m.MinName, m.MinistryCode, a.InstitutionCode, a.MerchantCode,
       a.IsApproved, a.IsDeleted, a.IsReversed, a.ReversalRequest, a.IsHarmGenerated, a.DateCreated
FROM AssessRepository a
JOIN Ministry m ON m.MinID = a.MinID
LEFT JOIN (SELECT AssReposID, SUM(AmountPaid) AS AmountPaid, SUM(OutStandingLiabilities) AS OutStandingLiabilities
           FROM PayerAssessDetails WHERE IsDeleted = 0 GROUP BY AssReposID) d ON d.AssReposID = a.AssReposID;
