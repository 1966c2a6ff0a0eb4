-- Renames a location (~/RevenueLocation); the new name goes back for MaxAppConstant approvals. The page
-- counts a renamed row (rows affected > 0) as success; a duplicate name or an unknown location changes nothing.
CREATE OR REPLACE PROCEDURE usp_RevenueLocation_Update(
    IN InstitutionCode INT, IN MinID INT, IN LocationID INT, IN LocationName VARCHAR(200), IN RevenueID INT,
    IN LastModifiedBy VARCHAR(100), IN DateLastmodified DATETIME, IN Createdby VARCHAR(100),
    IN RevenueName VARCHAR(200), IN CreatedbyID INT, IN MaxAppConstant INT,
    OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    IF NOT EXISTS (SELECT 1 FROM RevenueLocation loc
                   WHERE loc.LocationID = LocationID AND loc.RevenueID = RevenueID AND loc.MinID = MinID
                     AND loc.InstitutionCode = InstitutionCode AND loc.IsDeleted = 0) THEN
        SET ErrID = 5;
        SET ErrMsg = 'The location was not found for the selected revenue';
    ELSEIF EXISTS (SELECT 1 FROM RevenueLocation loc
                   WHERE loc.RevenueID = RevenueID AND loc.MinID = MinID AND loc.InstitutionCode = InstitutionCode
                     AND loc.IsDeleted = 0 AND loc.LocationName = TRIM(LocationName) AND loc.LocationID <> LocationID) THEN
        SET ErrID = -1;
        SET ErrMsg = CONCAT('The location ', TRIM(LocationName), ' already exists for this revenue');
    ELSE
        UPDATE RevenueLocation loc
        SET loc.LocationName = TRIM(LocationName), loc.IsApproved = 0, loc.ApprovalCount = 0,
            loc.MaxApprovedCount = GREATEST(IFNULL(MaxAppConstant, 1), 1), loc.MaxAppConstant = IFNULL(MaxAppConstant, 0),
            loc.LastModifiedBy = LastModifiedBy, loc.DateLastmodified = IFNULL(DateLastmodified, NOW())
        WHERE loc.LocationID = LocationID;
        SET ErrID = 2;
        SET ErrMsg = 'Location updated successfully and is awaiting approval';
    END IF;
END
