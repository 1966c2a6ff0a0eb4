CREATE OR REPLACE PROCEDURE usp_DisableDuplicateUnpaidAssessment(IN DebtID BIGINT, IN RevenueRefNo VARCHAR(50))
BEGIN
    -- Disables a duplicated unpaid assessment line (CleanDuplicate): the line and its ledger debit end, and the
    -- assessment's totals are summed again from its remaining lines. Like a procedure with NOCOUNT, it reports no
    -- row count (it ends with a query), so the page lists the payer's lines again.
    DECLARE reposId BIGINT;
    SELECT d.AssReposID INTO reposId FROM PayerAssessDetails d
    WHERE d.PayerAssDetailID = DebtID AND (RevenueRefNo IS NULL OR RevenueRefNo = '' OR d.RevenueRefNo = RevenueRefNo)
      AND d.IsDeleted = 0 AND IFNULL(d.AmountPaid, 0) = 0;
    IF reposId IS NOT NULL THEN
        UPDATE PayerAssessDetails d SET d.IsDeleted = 1, d.DateDeleted = NOW()
        WHERE d.PayerAssDetailID = DebtID;
        UPDATE PayaPaymentLedger l SET l.IsDeleted = 1, l.DateDeleted = NOW()
        WHERE l.PayerAssDetailID = DebtID AND l.IsDeleted = 0;
        UPDATE AssessRepository a
        SET a.TotalAmount = (SELECT IFNULL(SUM(x.Amount), 0) FROM PayerAssessDetails x WHERE x.AssReposID = reposId AND x.IsDeleted = 0),
            a.UnpaidLiabilities = (SELECT IFNULL(SUM(x.UnpaidLiabilities), 0) FROM PayerAssessDetails x WHERE x.AssReposID = reposId AND x.IsDeleted = 0)
        WHERE a.AssReposID = reposId;
        UPDATE AssessRepository a SET a.Total = a.TotalAmount + a.UnpaidLiabilities WHERE a.AssReposID = reposId;
    END IF;
    SELECT DebtID AS DebtID, reposId AS AssReposID;
END
