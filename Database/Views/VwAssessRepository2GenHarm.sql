-- Approved assessments with the payer's address, from which harmonized notices are generated
-- (IsHarmGenerated = 0: not yet in a notice).
CREATE VIEW VwAssessRepository2GenHarm AS
SELECT a.AssReposID, a.AssReposRefNo, a.AgentID, a.AgentUTIN, a.AgentName,
       COALESCE(NULLIF(a.RevLocAddress, ''), p.PresentAddress) AS PresentAddress,
       a.TaxYearID, a.TaxYear, a.Total,
       a.MinID, m.MinName, a.InstitutionCode,
       a.IsApproved, a.IsHarmGenerated, a.HarmID, a.IsReversed, a.IsDeleted
FROM AssessRepository a
LEFT JOIN Ministry m ON m.MinID = a.MinID
LEFT JOIN Payer p ON p.AgentID = (SELECT MAX(x.AgentID) FROM Payer x
                                  WHERE x.AgentUTIN = a.AgentUTIN AND x.InstitutionCode = a.InstitutionCode)
WHERE a.IsApproved = 1;
