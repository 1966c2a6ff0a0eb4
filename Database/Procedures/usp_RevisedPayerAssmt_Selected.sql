-- The lines of the payer's approved live assessment by the agency in the tax year (RevisedPayerAssmt).
CREATE OR REPLACE PROCEDURE usp_RevisedPayerAssmt_Selected(IN InstitutionCode INT, IN MinID INT, IN TaxYearID INT, IN AgentID BIGINT)
BEGIN
    SELECT a.AssReposID, a.AssReposRefNo, d.PayerAssDetailID, d.RevenueRefNo, a.AgentID, a.AgentUTIN, a.AgentName,
           d.RevenueName, d.CategoryName, d.LocationName, d.Amount, d.UnpaidLiabilities, d.Total_Liabilities,
           IFNULL(d.AmountPaid, 0) AS AmountPaid, IFNULL(d.OutStandingLiabilities, 0) AS OutStandingLiabilities, a.TaxYear
    FROM AssessRepository a
    JOIN PayerAssessDetails d ON d.AssReposID = a.AssReposID AND d.IsDeleted = 0
    WHERE a.InstitutionCode = InstitutionCode AND a.MinID = MinID AND a.TaxYearID = TaxYearID AND a.AgentID = AgentID
      AND a.IsApproved = 1 AND a.IsDeleted = 0
    ORDER BY a.AssReposID, d.PayerAssDetailID;
END
