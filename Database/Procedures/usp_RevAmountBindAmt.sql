-- Page methods PopulateAmountName, DaRevLocSetUpDetails.RevLocatSetupDetails_BindAmt: the approved amounts (RevLocID)
-- of a revenue head, narrowed by whichever of category, category type, location and rate setup are given.
-- FrequencyID holds the value of the page's frequency list, which is the rate setup's RevdespID.
CREATE OR REPLACE PROCEDURE usp_RevAmountBindAmt(IN InstitutionCode INT, IN MinID INT, IN CategoryID INT,
    IN CategTypeID INT, IN RevenueID INT, IN LocationID INT, IN FrequencyID INT)
BEGIN
    SELECT v.RevLocID, v.Amount, v.RevenueID, v.RevCatTypeID, v.RevdespID, v.IsApprovedForLocal AS IsApproved,
           v.LocationID, v.LocationName
    FROM VwRevCatTypeLocComp v
    WHERE v.RevenueID = RevenueID AND v.MinID = MinID AND v.InstitutionCode = InstitutionCode
      AND (CategoryID IS NULL OR v.CategoryID = CategoryID)
      AND (CategTypeID IS NULL OR v.CategTypeID = CategTypeID)
      AND (LocationID IS NULL OR v.LocationID = LocationID)
      AND (FrequencyID IS NULL OR v.RevdespID = FrequencyID)
      AND v.IsApproved = 1 AND v.IsApprovedForLocal = 1 AND v.IsDeleted = 0
    ORDER BY v.RevLocID;
END
