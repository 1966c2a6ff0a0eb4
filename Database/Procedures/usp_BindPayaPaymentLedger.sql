-- A payer's ledger with one agency (PaymentLedger): its debits (approved assessment lines) and credits (payments,
-- reversals) in the order they were posted, each with the running balance it left.
CREATE OR REPLACE PROCEDURE usp_BindPayaPaymentLedger(IN MerchantCode VARCHAR(50), IN AgentUTIN VARCHAR(50), IN MinID INT)
BEGIN
    SELECT l.PPayID, l.AgentID, l.AgentUTIN, p.AgentName, l.AssessmentRefNo, l.Narration, l.Debit, l.Credit, l.Balance,
           l.MinID, m.MinName, l.CreatedBy, l.CreatedDate
    FROM PayaPaymentLedger l
    LEFT JOIN Payer p ON p.AgentID = l.AgentID
    LEFT JOIN Ministry m ON m.MinID = l.MinID
    WHERE l.MerchantCode = MerchantCode AND l.AgentUTIN = AgentUTIN AND l.MinID = MinID AND l.IsDeleted = 0
    ORDER BY l.CreatedDate, l.PPayID;
END
