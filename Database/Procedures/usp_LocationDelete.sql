-- Deletes (marks deleted) a location of a revenue head (~/RevenueLocation). The page counts a deleted row
-- (rows affected > 0) as success.
CREATE OR REPLACE PROCEDURE usp_LocationDelete(
    IN LocationID INT, IN LastModifiedBy VARCHAR(100), IN MinID INT, IN InstitutionCode INT, IN RevenueID INT,
    IN DateLastmodified DATETIME, OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    IF NOT EXISTS (SELECT 1 FROM RevenueLocation loc
                   WHERE loc.LocationID = LocationID AND loc.MinID = MinID AND loc.InstitutionCode = InstitutionCode
                     AND (RevenueID IS NULL OR loc.RevenueID = RevenueID) AND loc.IsDeleted = 0) THEN
        SET ErrID = 6;
        SET ErrMsg = 'The location was not found for the selected revenue';
    ELSE
        UPDATE RevenueLocation loc
        SET loc.IsDeleted = 1, loc.LastModifiedBy = LastModifiedBy, loc.DateLastmodified = IFNULL(DateLastmodified, NOW())
        WHERE loc.LocationID = LocationID;
        SET ErrID = 3;
        SET ErrMsg = 'Location deleted successfully';
    END IF;
END
