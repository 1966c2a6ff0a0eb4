-- The approved amount (RevLocID) of a rate at a location. FrequencyID carries the rate setup's RevdespID: the
-- callers send the value of the frequency list, which lists rate setups (usp_SelectFrequencyInterpret).
CREATE OR REPLACE PROCEDURE usp_RevAmountBindAmt(IN InstitutionCode INT, IN MinID INT, IN CategoryID INT,
    IN CategTypeID INT, IN RevenueID INT, IN LocationID INT, IN FrequencyID INT)
BEGIN
    SELECT v.RevLocID, v.Amount
    FROM VwRevCatTypeLocComp v
    WHERE v.IsApproved = 1 AND v.IsApprovedForLocal = 1 AND v.IsDeleted = 0
      AND v.RevdespID = FrequencyID AND v.RevenueID = RevenueID AND v.CategoryID = CategoryID
      AND v.CategTypeID = CategTypeID AND v.LocationID = LocationID
      AND v.MinID = MinID AND v.InstitutionCode = InstitutionCode
    ORDER BY v.RevLocID;
END
