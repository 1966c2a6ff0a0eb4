-- Posts a credit to the payer ledger: a reversed assessment line (PayerAssmtReversalHarmApp) or a confirmed payment
-- (Normalization). ResponseCode 1: posted.
CREATE OR REPLACE PROCEDURE usp_InsertPayaPaymentLedgerReversal(IN MerchantCode VARCHAR(50), IN AgentUTIN VARCHAR(50), IN MinID INT,
    IN AssessmentRefNo VARCHAR(50), IN Narration VARCHAR(500), IN Credit DECIMAL(18,2), IN CreatedBy VARCHAR(100))
BEGIN
    DECLARE vBalance DECIMAL(18,2);
    SELECT IFNULL(SUM(l.Debit - l.Credit), 0) INTO vBalance FROM PayaPaymentLedger l
    WHERE l.AgentUTIN = AgentUTIN AND l.MerchantCode = MerchantCode AND l.MinID = MinID AND l.IsDeleted = 0;
    INSERT INTO PayaPaymentLedger (AgentID, AgentUTIN, AssessmentRefNo, Narration, Debit, Credit, Balance, MinID, MerchantCode,
        CreatedBy)
    VALUES ((SELECT MAX(p.AgentID) FROM Payer p WHERE p.AgentUTIN = AgentUTIN), AgentUTIN, AssessmentRefNo, Narration, 0,
        IFNULL(Credit, 0), vBalance - IFNULL(Credit, 0), MinID, MerchantCode, CreatedBy);
    SELECT 1 AS ResponseCode, LAST_INSERT_ID() AS PPayID;
END
