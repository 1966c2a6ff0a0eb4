-- Page methods PopulateLocationName: the locations with an approved amount for a revenue head, category (catname)
-- and category type (catgrpname).
CREATE OR REPLACE PROCEDURE usp_RevLocationBindUpdate(IN InstitutionCode INT, IN MinID INT, IN RevenueID INT,
    IN catname INT, IN catgrpname INT)
BEGIN
    SELECT DISTINCT v.LocationID, v.LocationName
    FROM VwRevCatTypeLocComp v
    WHERE v.RevenueID = RevenueID AND v.MinID = MinID AND v.InstitutionCode = InstitutionCode
      AND (catname IS NULL OR v.CategoryID = catname)
      AND (catgrpname IS NULL OR v.CategTypeID = catgrpname)
      AND v.IsApproved = 1 AND v.IsApprovedForLocal = 1 AND v.IsDeleted = 0
    ORDER BY v.LocationName;
END
