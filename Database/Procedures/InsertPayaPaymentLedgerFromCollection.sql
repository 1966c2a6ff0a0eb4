CREATE OR REPLACE PROCEDURE InsertPayaPaymentLedgerFromCollection(IN MerchantCode INT, IN AssessmentRefNo VARCHAR(100),
    IN PaymentRefNumber VARCHAR(100), IN ReceiptNo VARCHAR(100), IN PaymentDate DATETIME, IN Narration VARCHAR(500),
    IN Credit DECIMAL(18,2), IN CreatedBy VARCHAR(100), IN AgentUTIN VARCHAR(50), IN HarmItems LONGTEXT)
BEGIN
    -- Credits a payment taken from the collection system (ServiceScheduler.TriggerPaymentWithAsstFromCollection) to
    -- the payer ledger. AssessmentRefNo is what it was paid against: an item (RevenueRefNo) or an assessment
    -- (AssReposRefNo) of the institution (MerchantCode), approved and not reversed, or a demand notice (HAssRefNo) of
    -- the online service, for which the job gives the notice's payer (AgentUTIN) and its items (HarmItems, JSON
    -- [{"ItemRefNo", "TotalLiabilities"}]). A notice payment is credited to its payer with each agency of those items
    -- that is approved here, its share by TotalLiabilities as the online service shares it; the shares, rounded on
    -- their running sum, add up to the payment. Each row's Balance is the payer's running balance with its agency.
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
                AND a.InstitutionCode = MerchantCode AND a.IsApproved = 1 AND a.IsReversed = 0 AND a.IsDeleted = 0) r
        ORDER BY r.Rank LIMIT 1;

        IF vFound = 1 THEN
            INSERT INTO PayaPaymentLedger (AgentID, AgentUTIN, AssessmentRefNo, PayerAssDetailID, Narration, Debit, Credit,
                Balance, MinID, MerchantCode, CreatedBy, PaymentRefNumber, ReceiptNo, PaymentDate)
            SELECT vAgentID, vAgentUTIN, AssessmentRefNo, vDetailID, Narration, 0, Credit,
                   IFNULL(SUM(l.Debit), 0) - IFNULL(SUM(l.Credit), 0) - Credit, vMinID, MerchantCode, CreatedBy,
                   PaymentRefNumber, ReceiptNo, PaymentDate
            FROM PayaPaymentLedger l
            WHERE l.AgentUTIN = vAgentUTIN AND l.MerchantCode = MerchantCode AND l.IsDeleted = 0
              AND (vMinID IS NULL OR l.MinID = vMinID);
        ELSEIF HarmItems IS NOT NULL THEN
            INSERT INTO PayaPaymentLedger (AgentID, AgentUTIN, AssessmentRefNo, PayerAssDetailID, Narration, Debit, Credit,
                Balance, MinID, MerchantCode, CreatedBy, PaymentRefNumber, ReceiptNo, PaymentDate)
            SELECT s.AgentID, AgentUTIN, AssessmentRefNo, NULL, Narration, 0, s.Share,
                   (SELECT IFNULL(SUM(l.Debit), 0) - IFNULL(SUM(l.Credit), 0) FROM PayaPaymentLedger l
                    WHERE l.AgentUTIN = AgentUTIN AND l.MerchantCode = MerchantCode AND l.MinID = s.MinID AND l.IsDeleted = 0) - s.Share,
                   s.MinID, MerchantCode, CreatedBy, PaymentRefNumber, ReceiptNo, PaymentDate
            FROM (SELECT g.MinID, g.AgentID,
                         ROUND(Credit * SUM(g.Due) OVER (ORDER BY g.MinID) / SUM(g.Due) OVER (), 2)
                         - ROUND(Credit * (SUM(g.Due) OVER (ORDER BY g.MinID) - g.Due) / SUM(g.Due) OVER (), 2) AS Share
                  FROM (SELECT a.MinID, MAX(a.AgentID) AS AgentID, SUM(t.TotalLiabilities) AS Due
                        FROM JSON_TABLE(HarmItems, '$[*]' COLUMNS (ItemRefNo VARCHAR(100) PATH '$.ItemRefNo',
                                 TotalLiabilities DECIMAL(18,2) PATH '$.TotalLiabilities')) t
                        JOIN PayerAssessDetails d ON d.RevenueRefNo = t.ItemRefNo AND d.IsDeleted = 0 AND d.IsReversed = 0
                        JOIN AssessRepository a ON a.AssReposID = d.AssReposID
                        WHERE a.InstitutionCode = MerchantCode AND a.IsApproved = 1 AND a.IsReversed = 0 AND a.IsDeleted = 0
                        GROUP BY a.MinID) g) s;
            SET vFound = ROW_COUNT() > 0;
        END IF;

        IF vFound = 0 THEN
            SELECT 0 AS ResponseCode, CONCAT('No approved assessment ', IFNULL(AssessmentRefNo, '')) AS ResponseMessage;
        ELSE
            SELECT 1 AS ResponseCode, CONCAT('Payment ', PaymentRefNumber, ' recorded') AS ResponseMessage;
        END IF;
    END IF;
END
