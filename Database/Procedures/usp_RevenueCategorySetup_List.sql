-- The live revenue heads of an agency, which categories are set up under (CategTypeRevSetup's revenue list).
-- CategoryTypeID is the data access class's parameter name for the same call; it is not a filter.
CREATE OR REPLACE PROCEDURE usp_RevenueCategorySetup_List(IN MinID INT, IN CategoryTypeID INT)
BEGIN
    SELECT rn.RevenueID, rn.RevenueName, rn.RevenueCode, rn.MinID
    FROM RevenueName rn
    WHERE rn.IsDeleted = 0 AND rn.MinID = MinID
    ORDER BY rn.RevenueName;
END
