-- Index1's payment graph: what the merchant (the state's StateID) collected in the tax year (CurrentYearSum, with
-- the application's name), then in the year before (PrevYearSum). AgencyCode (an agency's ministry code) narrows
-- to that agency; NULL means every agency.
CREATE OR REPLACE PROCEDURE GetTotalAnnualPaymentFromCollectionReport(IN TaxYear VARCHAR(10), IN MerchantCode VARCHAR(50),
    IN AppName VARCHAR(50), IN AgencyCode VARCHAR(50))
BEGIN
    SELECT IFNULL(AppName, '') AS AppName, IFNULL(SUM(p.Amount), 0) AS CurrentYearSum
    FROM Payment p
    WHERE p.MerchantCode = MerchantCode AND p.TaxYear = TaxYear AND (AgencyCode IS NULL OR p.AgencyCode = AgencyCode);
    SELECT IFNULL(SUM(p.Amount), 0) AS PrevYearSum
    FROM Payment p
    WHERE p.MerchantCode = MerchantCode AND p.TaxYear = CAST(TaxYear - 1 AS CHAR) AND (AgencyCode IS NULL OR p.AgencyCode = AgencyCode);
END
