-- PayerPaymentLedgerList (its script, through ~/api/assessment/GetPayerPaymentLedgerList): the payer ledger of the
-- institution summed per payer and agency - what was assessed (Debit), what was paid or reversed (Credit) and the
-- balance still owed. MinID narrows to one agency; NULL means every agency (the page's Decider for the board).
CREATE OR REPLACE PROCEDURE usp_PayerPaymentLedgerList(IN InstitutionCode INT, IN MinID INT)
BEGIN
    SELECT l.AgentUTIN, MAX(p.AgentName) AS AgentName, l.MinID, MAX(m.MinName) AS MinName, COUNT(*) AS Entries,
           SUM(l.Debit) AS Debit, SUM(l.Credit) AS Credit, SUM(l.Debit - l.Credit) AS Balance,
           MAX(l.CreatedDate) AS LastEntryDate
    FROM PayaPaymentLedger l
    LEFT JOIN Payer p ON p.AgentUTIN = l.AgentUTIN AND p.InstitutionCode = InstitutionCode
    LEFT JOIN Ministry m ON m.MinID = l.MinID
    WHERE l.MerchantCode = InstitutionCode AND l.IsDeleted = 0 AND (MinID IS NULL OR l.MinID = MinID)
    GROUP BY l.AgentUTIN, l.MinID
    ORDER BY AgentName, MinName;
END
