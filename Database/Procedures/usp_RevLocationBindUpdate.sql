-- Locations with an approved rate for a revenue head, category (catname) and sub-category (catgrpname).
CREATE OR REPLACE PROCEDURE usp_RevLocationBindUpdate(IN InstitutionCode INT, IN MinID INT, IN RevenueID INT,
    IN catname INT, IN catgrpname INT)
BEGIN
    SELECT DISTINCT v.LocationID, v.LocationName
    FROM VwRevCatTypeLocComp v
    WHERE v.IsApproved = 1 AND v.IsApprovedForLocal = 1 AND v.IsDeleted = 0
      AND v.RevenueID = RevenueID AND v.CategoryID = catname AND v.CategTypeID = catgrpname
      AND v.MinID = MinID AND v.InstitutionCode = InstitutionCode
    ORDER BY v.LocationName;
END
