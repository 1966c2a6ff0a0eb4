CREATE OR REPLACE PROCEDURE usp_RevAmountBindAmt(IN InstitutionCode INT, IN MinID INT, IN CategoryID INT,
    IN CategTypeID INT, IN RevenueID INT, IN LocationID INT, IN FrequencyID INT)
BEGIN
    -- The approved amount (RevLocID) of a rate at a location. FrequencyID carries the rate setup (RevdespID): the
    -- pages send the value of their frequency list, which usp_SelectFrequencyInterpret fills with RevdespID.
    SELECT v.RevLocID, v.Amount
    FROM VwRevCatTypeLocComp v
    WHERE v.MinID = MinID AND v.IsApproved = 1 AND v.IsApprovedForLocal = 1 AND v.IsDeleted = 0 AND v.RevenueID = RevenueID AND v.CategoryID = CategoryID
      AND IFNULL(v.CategTypeID, 0) = IFNULL(CategTypeID, 0) AND v.LocationID = LocationID AND v.RevdespID = FrequencyID
    ORDER BY v.RevLocID;
END
