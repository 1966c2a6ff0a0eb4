-- The location to rename (~/RevenueLocation, Edit): ResponseCode '0' and the location, or '1' alone.
CREATE OR REPLACE PROCEDURE usp_RevenueLocation_Edits(IN InstitutionCode INT, IN MinID INT, IN LocationID INT, IN RevenueID INT)
BEGIN
    IF EXISTS (SELECT 1 FROM RevenueLocation loc
               WHERE loc.LocationID = LocationID AND loc.RevenueID = RevenueID AND loc.MinID = MinID
                 AND loc.InstitutionCode = InstitutionCode AND loc.IsDeleted = 0) THEN
        SELECT '0' AS ResponseCode, 'Location found' AS ResponseMsg;
        SELECT loc.LocationID, loc.LocationName, loc.RevenueID, loc.RevenueName, loc.IsApproved
        FROM RevenueLocation loc
        WHERE loc.LocationID = LocationID AND loc.RevenueID = RevenueID AND loc.IsDeleted = 0;
    ELSE
        SELECT '1' AS ResponseCode, 'The location was not found for the selected revenue' AS ResponseMsg;
    END IF;
END
