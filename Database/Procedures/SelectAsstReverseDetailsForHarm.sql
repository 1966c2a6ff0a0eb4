-- The lines of an assessment whose reversal awaits the board (PayerAssmtReversalHarmApp), of any agency.
CREATE OR REPLACE PROCEDURE SelectAsstReverseDetailsForHarm(IN AssReposID BIGINT, IN InstitutionCode INT)
BEGIN
    SELECT d.PayerAssDetailID, a.AssReposRefNo, d.RevenueRefNo, d.RevdespID, d.AgentUTIN, d.AgentName, d.Alias, d.RevenueName,
           d.CategoryName, d.LocationName, d.Amount, d.UnpaidLiabilities, d.Total_Liabilities, IFNULL(d.AmountPaid, 0) AS AmountPaid,
           IFNULL(d.OutStandingLiabilities, 0) AS OutStandingLiabilities, d.MinID, d.ReversalComment
    FROM PayerAssessDetails d
    JOIN AssessRepository a ON a.AssReposID = d.AssReposID
    WHERE d.AssReposID = AssReposID AND d.InstitutionCode = InstitutionCode AND d.ReversalRequest = 1
    ORDER BY d.PayerAssDetailID;
END
