-- One row per assessment (AssReposRefNo) of a payer by an agency, summed from its live items (VwItem).
-- PaymentStatus: Unpaid (nothing paid), Partial, Paid (paid at least TotalLiabilities).
CREATE VIEW VwAssessment AS
SELECT AssReposRefNo, AssReposRefNo AS ParentAssRefNo, MerchantCode, TaxYear, AgentUtin, MinCode,
       MAX(AgentName) AS AgentName, MAX(PresentAddress) AS PresentAddress, MAX(Telephone) AS Telephone,
       MAX(Salutation) AS Salutation, MAX(MinName) AS MinName, MAX(HarmId) AS HarmId, MAX(HAssRefNo) AS HAssRefNo,
       MAX(COALESCE(OncePrinted, 0)) AS OncePrinted, MAX(LgaId) AS LgaId, MAX(LgaName) AS LgaName,
       MIN(DateCreated) AS DateCreated, COUNT(*) AS RecordCount,
       SUM(AssessAmount) AS AssessAmount, SUM(UnpaidLiabilities) AS UnpaidLiabilities,
       SUM(TotalLiabilities) AS TotalLiabilities, SUM(TotalLiabilities) AS Total_Liabilities,
       SUM(AmountPaid) AS AmountPaid, SUM(OutStandingLiabilities) AS OutStandingLiabilities,
       CASE WHEN SUM(AmountPaid) <= 0 THEN 'Unpaid'
            WHEN SUM(AmountPaid) < SUM(TotalLiabilities) THEN 'Partial'
            ELSE 'Paid' END AS PaymentStatus
FROM VwItem
GROUP BY AssReposRefNo, MerchantCode, TaxYear, AgentUtin, MinCode;
