CREATE OR REPLACE PROCEDURE InsertPayaPaymentLedgerFromCollection(IN MerchantCode INT, IN AssessmentRefNo VARCHAR(100),
    IN PaymentRefNumber VARCHAR(100), IN ReceiptNo VARCHAR(100), IN PaymentDate DATETIME, IN Narration VARCHAR(500),
    IN Credit DECIMAL(18,2), IN CreatedBy VARCHAR(100))
BEGIN
    -- Credits a payment taken from the collection system (ServiceScheduler.TriggerPaymentWithAsstFromCollection) to
    -- the payer ledger. AssessmentRefNo is what it was paid against: an item (RevenueRefNo), an assessment
    -- (AssReposRefNo) or a demand notice (HAssRefNo) of the institution (MerchantCode), approved and not reversed.
    -- ResponseCode 1: recorded (also when the payment was recorded before); 0: no such approved assessment.
    DECLARE vAgentID BIGINT;
    DECLARE vAgentUTIN VARCHAR(50);
    DECLARE vMinID INT;
    DECLARE vDetailID BIGINT;
    DECLARE vFound INT DEFAULT 0;

    IF EXISTS (SELECT 1 FROM PayaPaymentLedger l WHERE l.PaymentRefNumber = PaymentRefNumber AND l.IsDeleted = 0) THEN
        SELECT 1 AS ResponseCode, CONCAT('Payment ', PaymentRefNumber, ' is already recorded') AS ResponseMessage;
    ELSE
        SELECT r.AgentID, r.AgentUTIN, r.MinID, r.DetailID, 1 INTO vAgentID, vAgentUTIN, vMinID, vDetailID, vFound
        FROM (SELECT d.AgentID, a.AgentUTIN, a.MinID, d.PayerAssDetailID AS DetailID, 1 AS Rank
              FROM PayerAssessDetails d JOIN AssessRepository a ON a.AssReposID = d.AssReposID
              WHERE d.RevenueRefNo = AssessmentRefNo AND d.IsDeleted = 0 AND d.IsReversed = 0
                AND a.InstitutionCode = MerchantCode AND a.IsApproved = 1 AND a.IsReversed = 0 AND a.IsDeleted = 0
              UNION ALL
              SELECT a.AgentID, a.AgentUTIN, a.MinID, NULL, 2
              FROM AssessRepository a
              WHERE a.AssReposRefNo = AssessmentRefNo
                AND a.InstitutionCode = MerchantCode AND a.IsApproved = 1 AND a.IsReversed = 0 AND a.IsDeleted = 0
              UNION ALL
              SELECT h.AgentID, h.AgentUTIN, NULL, NULL, 3
              FROM HarmonizedGen h
              WHERE h.HAssRefNo = AssessmentRefNo AND h.InstitutionCode = MerchantCode AND h.IsReversed = 0 AND h.IsDeleted = 0) r
        ORDER BY r.Rank LIMIT 1;

        IF vFound = 0 THEN
            SELECT 0 AS ResponseCode, CONCAT('No approved assessment ', IFNULL(AssessmentRefNo, '')) AS ResponseMessage;
        ELSE
            INSERT INTO PayaPaymentLedger (AgentID, AgentUTIN, AssessmentRefNo, PayerAssDetailID, Narration, Debit, Credit,
                Balance, MinID, MerchantCode, CreatedBy, PaymentRefNumber, ReceiptNo, PaymentDate)
            SELECT vAgentID, vAgentUTIN, AssessmentRefNo, vDetailID, Narration, 0, Credit,
                   IFNULL(SUM(l.Debit), 0) - IFNULL(SUM(l.Credit), 0) - Credit, vMinID, MerchantCode, CreatedBy,
                   PaymentRefNumber, ReceiptNo, PaymentDate
            FROM PayaPaymentLedger l
            WHERE l.AgentUTIN = vAgentUTIN AND l.MerchantCode = MerchantCode AND l.IsDeleted = 0
              AND (vMinID IS NULL OR l.MinID = vMinID);
            SELECT 1 AS ResponseCode, CONCAT('Payment ', PaymentRefNumber, ' recorded') AS ResponseMessage;
        END IF;
    END IF;
END
