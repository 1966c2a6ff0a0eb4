-- Harmonized demand notices: one row per assessment a notice consolidates (so SUM(Total) per HAssRefNo is
-- the notice's amount), with the payer's e-mail. IsDeleted is the notice's; IsApproved the assessment's.
CREATE VIEW VwHarmonizedAssesGenerated AS
SELECT h.HarmID, h.HAssRefNo, h.TaxYearID, h.TaxYear,
       h.AgentID, h.AgentUTIN, h.AgentName, h.PresentAddress,
       COALESCE(NULLIF(p.Email, ''), NULLIF(a.Email, ''), mp.Email) AS Email,
       a.AssReposID, a.AssReposRefNo, a.MinID, m.MinName, m.MinistryCode, a.Total,
       h.InstitutionCode, h.InstitutionName, h.SignatureSettings, h.OncePrinted,
       a.IsApproved, h.IsReversed, h.IsDeleted, h.Createdby, h.DateCreated
FROM HarmonizedGen h
JOIN HarmonizedDetails hd ON hd.HarmID = h.HarmID AND hd.IsDeleted = 0
JOIN AssessRepository a ON a.AssReposID = hd.AssReposID
LEFT JOIN Ministry m ON m.MinID = a.MinID
LEFT JOIN Payer p ON p.AgentID = (SELECT MAX(x.AgentID) FROM Payer x
                                  WHERE x.AgentUTIN = h.AgentUTIN AND x.InstitutionCode = h.InstitutionCode)
LEFT JOIN MappedPayer mp ON mp.MappedPayaID = (SELECT MAX(y.MappedPayaID) FROM MappedPayer y
                                               WHERE y.AgentUTIN = h.AgentUTIN AND y.InstitutionCode = h.InstitutionCode
                                                 AND y.Email IS NOT NULL AND y.Email <> '');
