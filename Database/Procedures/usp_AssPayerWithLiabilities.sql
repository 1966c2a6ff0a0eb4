CREATE OR REPLACE PROCEDURE usp_AssPayerWithLiabilities(IN InstitutionCode INT, IN MinID BIGINT, IN AgentUtin VARCHAR(50))
BEGIN
    -- A payer's live assessment lines in the agency with nothing paid on them (CleanDuplicate), so that duplicated
    -- ones can be disabled; DebtID is the line (PayerAssDetailID).
    SELECT d.PayerAssDetailID AS DebtID, d.AssReposID, d.AssReposRefNo, d.RevenueRefNo, d.AgentUTIN, d.AgentName,
           d.RevenueName, d.CategoryName, d.CategoryType, d.LocationName, d.TaxYear, d.Amount, d.UnpaidLiabilities,
           d.Total_Liabilities, IFNULL(d.AmountPaid, 0) AS AmountPaid, d.OutStandingLiabilities, d.IsApproved,
           d.CreatedDate, m.MinName
    FROM PayerAssessDetails d
    LEFT JOIN Ministry m ON m.MinID = d.MinID
    WHERE d.AgentUTIN = AgentUtin AND d.MinID = MinID AND d.InstitutionCode = InstitutionCode
      AND d.IsDeleted = 0 AND d.IsReversed = 0 AND IFNULL(d.AmountPaid, 0) = 0 AND d.Total_Liabilities > 0
    ORDER BY d.RevenueName, d.TaxYear, d.PayerAssDetailID;
END
