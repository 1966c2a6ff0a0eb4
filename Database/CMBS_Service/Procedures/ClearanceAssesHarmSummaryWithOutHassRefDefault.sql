-- PayerDefaultersList reads this straight from CMBS_Service (Constants.ConnService, [Casbar] schema): the payers
-- still owing on their harmonized items of the tax year, one row each with their totals - the same answer as the
-- online service's api/DisplayDefaulterAssesHarmSummary. MerchantCode is the institution code; MinCode 0 (or
-- empty) means every agency.
CREATE PROCEDURE ClearanceAssesHarmSummaryWithOutHassRefDefault(IN TaxYear VARCHAR(10), IN MerchantCode VARCHAR(50), IN MinCode VARCHAR(50))
BEGIN
    SELECT v.AgentUtin, MAX(v.AgentName) AS AgentName, MAX(v.PresentAddress) AS PresentAddress, MAX(v.Telephone) AS Telephone,
           MAX(v.MerchantCode) AS MerchantCode, MAX(v.TaxYear) AS TaxYear, MAX(v.HarmId) AS HarmId, MAX(v.HAssRefNo) AS HAssRefNo,
           COUNT(*) AS RecordCount, SUM(v.AmountPaid > 0) AS AmountPaidCount, SUM(v.AssessAmount) AS AssessAmount,
           SUM(v.TotalLiabilities) AS TotalLiabilities, SUM(v.TotalLiabilities) AS Total_Liabilities,
           SUM(v.AmountPaid) AS AmountPaid, SUM(v.OutStandingLiabilities) AS OutStandingLiabilities
    FROM VwItem v
    WHERE v.MerchantCode = MerchantCode AND v.TaxYear = TaxYear AND v.HarmId IS NOT NULL
      AND (COALESCE(MinCode, '') IN ('', '0') OR v.MinCode = MinCode)
    GROUP BY v.AgentUtin
    HAVING SUM(v.OutStandingLiabilities) > 0
    ORDER BY AgentName;
END
