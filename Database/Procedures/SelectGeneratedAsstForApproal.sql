-- The live lines of an assessment, shown under it on the approval pages.
CREATE OR REPLACE PROCEDURE SelectGeneratedAsstForApproal(IN AssReposID BIGINT, IN InstitutionCode INT, IN MinID INT)
BEGIN
    SELECT d.PayerAssDetailID, d.AssReposID, d.AssReposRefNo, d.AgentUTIN, d.AgentName, d.RevenueName, d.RevenueCode,
           d.Alias, d.CategoryName, d.CategoryType, d.LocationName, d.RevLocAddress, d.RevenueRefNo, d.Quantity,
           d.Amount, d.UnpaidLiabilities, d.Total_Liabilities, IFNULL(d.AmountPaid, 0) AS AmountPaid,
           IFNULL(d.OutStandingLiabilities, 0) AS OutStandingLiabilities, d.TaxYear, d.IsApproved
    FROM PayerAssessDetails d
    WHERE d.AssReposID = AssReposID AND d.InstitutionCode = InstitutionCode AND d.MinID = MinID AND d.IsDeleted = 0
    ORDER BY d.PayerAssDetailID;
END
