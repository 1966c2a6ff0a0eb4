-- The revenue heads mapped to a parent revenue head, with their agencies. The pages name the parent revenue
-- RevParMapID or RevenueID.
CREATE OR REPLACE PROCEDURE BindParentChildMapMinistry(IN RevParMapID INT, IN RevenueID INT)
BEGIN
    SELECT x.RevParChildMapID, x.RevParMapID, x.RevenueID, x.RevenueCode, x.RevenueName,
           x.ChildMinID AS MinID, m.MinName, x.ParentMinID, x.DateEntered, x.IsDeleted
    FROM RevParentChildMap x
    JOIN Ministry m ON m.MinID = x.ChildMinID
    WHERE x.IsDeleted = 0 AND x.RevParMapID = IFNULL(RevParMapID, RevenueID)
    ORDER BY m.MinName, x.RevenueName;
END
