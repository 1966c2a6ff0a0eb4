-- One approval of a location (~/RevenueLocApp): counts it, and approves the location once the count reaches
-- its MaxApprovedCount. The approval goes into ApprovalDetails ('Pending' while more are needed). ErrID 0 is
-- success.
CREATE OR REPLACE PROCEDURE usp_LocationTrueApproval(
    IN LocationID INT, IN ApprovalCount INT, IN CreatedByID INT, IN CreatedBy VARCHAR(100), IN ModuleID BIGINT,
    IN RecordApproveID BIGINT, IN ApprovalID INT, IN ApprovalBy VARCHAR(100),
    OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    DECLARE newCount INT;
    DECLARE maxCount INT;
    IF NOT EXISTS (SELECT 1 FROM RevenueLocation loc
                   WHERE loc.LocationID = LocationID AND loc.IsDeleted = 0 AND loc.IsApproved = 0) THEN
        SET ErrID = 5;
        SET ErrMsg = 'The location is not awaiting approval';
    ELSEIF EXISTS (SELECT 1 FROM ApprovalDetails ad
                   WHERE ad.LocationID = LocationID AND ad.ApprovalID = ApprovalID
                     AND ad.RecordStatus = 'Pending' AND ad.IsDeleted = 0) THEN
        SET ErrID = -1;
        SET ErrMsg = 'You have already approved this location';
    ELSE
        SELECT loc.ApprovalCount + 1, GREATEST(loc.MaxApprovedCount, 1) INTO newCount, maxCount
        FROM RevenueLocation loc WHERE loc.LocationID = LocationID;
        UPDATE RevenueLocation loc
        SET loc.ApprovalCount = newCount, loc.IsApproved = (newCount >= maxCount)
        WHERE loc.LocationID = LocationID;
        INSERT INTO ApprovalDetails (ModuleID, RecordApproveID, ApprovalID, ApprovalBy, ApprovalStatus, ApprovalCount,
            RecordStatus, LocationID, CreatedBy, CreatedByID, DateApproved)
        VALUES (ModuleID, RecordApproveID, ApprovalID, ApprovalBy, 1, newCount,
            IF(newCount >= maxCount, 'Approved', 'Pending'), LocationID, CreatedBy, CreatedByID, NOW());
        SET ErrID = 0;
        IF newCount >= maxCount THEN
            UPDATE ApprovalDetails ad SET ad.RecordStatus = 'Approved'
            WHERE ad.LocationID = LocationID AND ad.RecordStatus = 'Pending';
            SET ErrMsg = 'Location approved successfully';
        ELSE
            SET ErrMsg = CONCAT('Approval recorded: ', newCount, ' of ', maxCount, ' approvals');
        END IF;
    END IF;
END
