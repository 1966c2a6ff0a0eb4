-- Disapproves a location awaiting approval (~/RevenueLocApp): it is set aside (deleted) with the reason, and
-- the disapproval goes into ApprovalDetails. ErrID 0 is success.
CREATE OR REPLACE PROCEDURE usp_LocationFalseApproval(
    IN LocationID INT, IN ApprovalCount INT, IN CreatedByID INT, IN CreatedBy VARCHAR(100), IN Comments VARCHAR(500),
    IN ModuleID BIGINT, IN RecordApproveID BIGINT, IN ApprovalID INT, IN ApprovalBy VARCHAR(100),
    OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    IF NOT EXISTS (SELECT 1 FROM RevenueLocation loc
                   WHERE loc.LocationID = LocationID AND loc.IsDeleted = 0 AND loc.IsApproved = 0) THEN
        SET ErrID = 5;
        SET ErrMsg = 'The location is not awaiting approval';
    ELSE
        UPDATE RevenueLocation loc
        SET loc.IsDeleted = 1, loc.DisapproveComment = Comments, loc.LastModifiedBy = ApprovalBy,
            loc.DateLastmodified = NOW()
        WHERE loc.LocationID = LocationID;
        UPDATE ApprovalDetails ad SET ad.RecordStatus = 'Disapproved'
        WHERE ad.LocationID = LocationID AND ad.RecordStatus = 'Pending';
        INSERT INTO ApprovalDetails (ModuleID, RecordApproveID, ApprovalID, ApprovalBy, ApprovalStatus, ApprovalCount,
            RecordStatus, Comments, DisapproveComment, LocationID, CreatedBy, CreatedByID, DateApproved)
        VALUES (ModuleID, RecordApproveID, ApprovalID, ApprovalBy, 0, 0,
            'Disapproved', Comments, Comments, LocationID, CreatedBy, CreatedByID, NOW());
        SET ErrID = 0;
        SET ErrMsg = 'Location disapproved successfully';
    END IF;
END
