-- Index1: the payments of the merchant (the state's StateID) in the tax year made against an assessment (an
-- AsstReferenceNumber), then those made against none (not reconciled yet), each with its sum and count.
-- AgencyCode (an agency's ministry code) narrows to that agency; NULL means every agency.
CREATE OR REPLACE PROCEDURE GetPaymentOnAssessmentAndUnReconciledPaymentFromCollectionReport(IN TaxYear VARCHAR(10),
    IN MerchantCode VARCHAR(50), IN AppName VARCHAR(50), IN AgencyCode VARCHAR(50))
BEGIN
    SELECT IFNULL(SUM(p.Amount), 0) AS OnAssessmentSum, COUNT(*) AS OnAssessmentCount
    FROM Payment p
    WHERE p.MerchantCode = MerchantCode AND p.TaxYear = TaxYear AND (AgencyCode IS NULL OR p.AgencyCode = AgencyCode)
      AND IFNULL(p.AsstReferenceNumber, '') <> '';
    SELECT IFNULL(SUM(p.Amount), 0) AS NoAssessmentSum, COUNT(*) AS NoAssessmentCount
    FROM Payment p
    WHERE p.MerchantCode = MerchantCode AND p.TaxYear = TaxYear AND (AgencyCode IS NULL OR p.AgencyCode = AgencyCode)
      AND IFNULL(p.AsstReferenceNumber, '') = '';
END
