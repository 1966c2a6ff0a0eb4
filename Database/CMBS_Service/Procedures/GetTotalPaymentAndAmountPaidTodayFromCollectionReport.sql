-- Index1 reads this straight from the collection database (Constants.CollectionSql, [Collection] schema): the
-- payments of the merchant (the state's StateID) in the tax year - all of them, then those made today - with
-- their sum and count. AgencyCode (an agency's ministry code) narrows to that agency; NULL means every agency.
CREATE OR REPLACE PROCEDURE GetTotalPaymentAndAmountPaidTodayFromCollectionReport(IN TaxYear VARCHAR(10), IN MerchantCode VARCHAR(50),
    IN AppName VARCHAR(50), IN AgencyCode VARCHAR(50))
BEGIN
    SELECT IFNULL(SUM(p.Amount), 0) AS TotalSum, COUNT(*) AS TotalCount
    FROM Payment p
    WHERE p.MerchantCode = MerchantCode AND p.TaxYear = TaxYear AND (AgencyCode IS NULL OR p.AgencyCode = AgencyCode);
    SELECT IFNULL(SUM(p.Amount), 0) AS TodaySum, COUNT(*) AS TodayCount
    FROM Payment p
    WHERE p.MerchantCode = MerchantCode AND p.TaxYear = TaxYear AND (AgencyCode IS NULL OR p.AgencyCode = AgencyCode)
      AND p.PaymentDate >= CURDATE() AND p.PaymentDate < CURDATE() + INTERVAL 1 DAY;
END
