-- The revenue heads of a parent agency (MinID) that have revenues mapped to them.
CREATE OR REPLACE PROCEDURE SelectChildMapMinistry(IN MinID INT)
BEGIN
    SELECT DISTINCT rn.RevenueID, rn.RevenueName
    FROM RevParentChildMap x
    JOIN RevenueName rn ON rn.RevenueID = x.RevParMapID
    WHERE x.IsDeleted = 0 AND x.ParentMinID = MinID
    ORDER BY rn.RevenueName;
END
