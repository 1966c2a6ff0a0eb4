-- The printed assessment (PrintAssessSetup): its live lines with the payer and the agency; MinID 0 (the board
-- printing another agency's assessment) does not narrow it.
CREATE OR REPLACE PROCEDURE SelectGeneratedAssesst(IN AssReposID BIGINT, IN InstitutionCode INT, IN MinID INT)
BEGIN
    SELECT v.AssReposID, v.AssReposRefNo, v.AgentUTIN, v.AgentName, v.Salutation, v.PayerAddress, v.TaxYear, v.RevenueName,
           v.RevenueCode, v.Alias, v.RevenueRefNo, v.CategoryName, v.CategoryType, v.LocationName, v.RevLocAddress, v.Quantity,
           v.Amount, v.UnpaidLiabilities, v.Total_Liabilities, v.AmountPaid, v.OutStandingLiabilities, v.MinID, v.MinName,
           v.MinistryCode, v.IsApproved
    FROM VwAssessmentGenerate v
    WHERE v.AssReposID = AssReposID AND v.InstitutionCode = InstitutionCode AND (IFNULL(MinID, 0) = 0 OR v.MinID = MinID)
    ORDER BY v.PayerAssDetailID;
END
