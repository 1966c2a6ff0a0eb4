CREATE OR REPLACE PROCEDURE usp_RevLocationBindUpdate(IN InstitutionCode INT, IN MinID INT, IN RevenueID INT,
    IN catname INT, IN catgrpname INT)
BEGIN
    -- Locations with an approved amount for a revenue head, category (catname) and sub-category (catgrpname).
    SELECT DISTINCT v.LocationID, v.LocationName
    FROM VwRevCatTypeLocComp v
    WHERE v.MinID = MinID AND v.IsApproved = 1 AND v.IsApprovedForLocal = 1 AND v.IsDeleted = 0 AND v.RevenueID = RevenueID AND v.CategoryID = catname
      AND IFNULL(v.CategTypeID, 0) = IFNULL(catgrpname, 0)
    ORDER BY v.LocationName;
END
