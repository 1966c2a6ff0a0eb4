-- Index1's graph for an agency (mincode: its MinID) of the institution (MerchantCode: the institution code): per tax
-- year, what its approved assessment lines (not reversed) come to (Assessment) and what is paid on them (Payment).
CREATE OR REPLACE PROCEDURE usp_AssmtVsPaymentGraph(IN MerchantCode VARCHAR(50), IN mincode VARCHAR(50))
BEGIN
    SELECT CAST(d.TaxYear AS INT) AS ValueId, d.TaxYear AS AssTaxyear, d.TaxYear AS Monthno,
           SUM(d.Total_Liabilities) AS Assessment, SUM(d.AmountPaid) AS Payment
    FROM PayerAssessDetails d
    WHERE d.InstitutionCode = MerchantCode AND d.MinID = mincode AND d.IsApproved = 1 AND d.IsDeleted = 0 AND d.IsReversed = 0
    GROUP BY d.TaxYear
    ORDER BY d.TaxYear;
END
