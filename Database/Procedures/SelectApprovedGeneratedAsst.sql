-- The lines of an approved assessment, each posted to the payer ledger as a debit of what is outstanding on it
-- (AssessPayerAppSetUp, AssessNonAnnualPayerAsst, AssessmentRenewalScheduler).
CREATE OR REPLACE PROCEDURE SelectApprovedGeneratedAsst(IN AssReposID BIGINT, IN InstitutionCode INT, IN MinID INT)
BEGIN
    SELECT d.PayerAssDetailID, a.AssReposRefNo, d.RevenueRefNo, d.AgentName, d.AgentUTIN, m.MinName, d.Alias,
           d.RevenueCode, d.RevenueName, d.RevLocAddress, d.Amount, d.UnpaidLiabilities, IFNULL(d.AmountPaid, 0) AS AmountPaid,
           IFNULL(d.OutStandingLiabilities, 0) AS OutStandingLiabilities, d.TaxYear, d.IsApproved, d.Createdby
    FROM PayerAssessDetails d
    JOIN AssessRepository a ON a.AssReposID = d.AssReposID
    LEFT JOIN Ministry m ON m.MinID = d.MinID
    WHERE d.AssReposID = AssReposID AND d.InstitutionCode = InstitutionCode AND d.MinID = MinID
      AND d.IsApproved = 1 AND d.IsDeleted = 0
    ORDER BY d.PayerAssDetailID;
END
