-- Posts an approved assessment line to the payer ledger as a debit; Balance is the payer's running balance with the
-- agency (debits less credits). ResponseCode 1: posted.
CREATE OR REPLACE PROCEDURE InsertPayaPaymentLedger(IN MerchantCode VARCHAR(50), IN AgentUTIN VARCHAR(50), IN MinID INT,
    IN AssessmentRefNo VARCHAR(50), IN Narration VARCHAR(500), IN Debit DECIMAL(18,2), IN CreatedBy VARCHAR(100),
    IN PayerAssDetailId BIGINT)
BEGIN
    DECLARE vBalance DECIMAL(18,2);
    SELECT IFNULL(SUM(l.Debit - l.Credit), 0) INTO vBalance FROM PayaPaymentLedger l
    WHERE l.AgentUTIN = AgentUTIN AND l.MerchantCode = MerchantCode AND l.MinID = MinID AND l.IsDeleted = 0;
    INSERT INTO PayaPaymentLedger (AgentID, AgentUTIN, AssessmentRefNo, PayerAssDetailID, Narration, Debit, Credit, Balance,
        MinID, MerchantCode, CreatedBy)
    VALUES ((SELECT MAX(p.AgentID) FROM Payer p WHERE p.AgentUTIN = AgentUTIN), AgentUTIN, AssessmentRefNo, PayerAssDetailId,
        Narration, IFNULL(Debit, 0), 0, vBalance + IFNULL(Debit, 0), MinID, MerchantCode, CreatedBy);
    SELECT 1 AS ResponseCode, LAST_INSERT_ID() AS PPayID;
END
