-- Page methods PopulateFrequencyName: the rate setups (RevdespID) with an approved amount for a revenue head,
-- category, category type and location. FrequencyInterpretation is the frequency's name (One-Off, Annual,
-- Renewal), which ReAssessPayer compares with the appSettings OneOffFee, AnnualFee and RenewalFee.
CREATE OR REPLACE PROCEDURE usp_SelectFrequencyInterpret(IN InstitutionCode INT, IN MinID INT, IN CategoryID INT,
    IN CategTypeID INT, IN RevenueID INT, IN LocationID INT)
BEGIN
    SELECT DISTINCT v.RevdespID, v.FrequencyName AS FrequencyInterpretation, v.FrequencyID, v.Alias
    FROM VwRevCatTypeLocComp v
    WHERE v.RevenueID = RevenueID AND v.MinID = MinID AND v.InstitutionCode = InstitutionCode
      AND (CategoryID IS NULL OR v.CategoryID = CategoryID)
      AND (CategTypeID IS NULL OR v.CategTypeID = CategTypeID)
      AND (LocationID IS NULL OR v.LocationID = LocationID)
      AND v.IsApproved = 1 AND v.IsApprovedForLocal = 1 AND v.IsDeleted = 0
    ORDER BY v.FrequencyID;
END
