-- The demand notices with the totals of their live items (VwItem) and the payer's local government.
CREATE VIEW VwNotice AS
SELECT n.HarmID AS HarmId, n.HAssRefNo, n.InstitutionCode AS MerchantCode, n.StateCode,
       COALESCE(n.MerchantName, '') AS MerchantName, n.TaxYear, n.AgentUtin, n.AgentName, n.PresentAddress,
       n.MinId, n.HarmonizedAmount, n.OncePrinted, n.DatePrinted, n.Createdby, n.DateCreated,
       a.Telephone, a.Salutation, COALESCE(a.RecordCount, 0) AS RecordCount,
       COALESCE(a.AvailableAsstm, 0) AS AvailableAsstm, COALESCE(m.ExpectedMinsCount, 0) AS ExpectedMinsCount,
       COALESCE(a.AssessAmount, 0) AS AssessAmount, COALESCE(a.TotalLiabilities, 0) AS TotalLiabilities,
       COALESCE(a.TotalLiabilities, 0) AS Total_Liabilities, COALESCE(a.AmountPaid, 0) AS AmountPaid,
       COALESCE(a.TotalLiabilities, 0) - COALESCE(a.AmountPaid, 0) AS OutStandingLiabilities,
       m.LgaId, lg.LgaName
FROM HarmonizedNotice n
LEFT JOIN (SELECT HarmId, MAX(Telephone) AS Telephone, MAX(Salutation) AS Salutation, COUNT(*) AS RecordCount,
                  COUNT(DISTINCT MinCode) AS AvailableAsstm, SUM(AssessAmount) AS AssessAmount,
                  SUM(TotalLiabilities) AS TotalLiabilities, SUM(AmountPaid) AS AmountPaid
           FROM VwItem WHERE HarmId IS NOT NULL GROUP BY HarmId) a ON a.HarmId = n.HarmID
LEFT JOIN VwPayerMapping m ON m.AgentUtin = n.AgentUtin
LEFT JOIN LocalGovt lg ON lg.LgaId = m.LgaId
WHERE n.IsDeleted = 0;
