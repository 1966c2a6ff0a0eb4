-- Disapproves a new user awaiting approval (~/Manage): the user is set aside (deleted) and the disapproval, with
-- its reason, goes into ApprovalDetails. ErrID 0 is success.
CREATE OR REPLACE PROCEDURE usp_UserinfoFalseApproval(IN UserID INT, IN ApprovalCount INT, IN CreatedByID INT,
    IN CreatedBy VARCHAR(100), IN coments VARCHAR(500), IN ModuleID BIGINT, IN RecordApproveID BIGINT, IN ApprovalID INT,
    IN ApprovalBy VARCHAR(100), OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    IF NOT EXISTS (SELECT 1 FROM UsersInformation u WHERE u.UserID = UserID AND u.IsDeleted = 0 AND u.IsApproved = 0) THEN
        SET ErrID = 5, ErrMsg = 'The user is not awaiting approval';
    ELSE
        UPDATE UsersInformation u
        SET u.IsDeleted = 1, u.IsEnabled = 0, u.LastModifiedBy = ApprovalBy, u.DateLastmodified = NOW()
        WHERE u.UserID = UserID;
        UPDATE ApprovalDetails ad SET ad.RecordStatus = 'Disapproved'
        WHERE ad.UserID = UserID AND ad.ApprovalStatus = 1 AND ad.RecordStatus = 'Pending';
        INSERT INTO ApprovalDetails (ModuleID, RecordApproveID, ApprovalID, ApprovalBy, ApprovalStatus, ApprovalCount,
            RecordStatus, Comments, DisapproveComment, UserID, CreatedBy, CreatedByID, DateApproved)
        VALUES (ModuleID, RecordApproveID, ApprovalID, ApprovalBy, 0, 0, 'Disapproved', coments, coments, UserID,
            CreatedBy, CreatedByID, NOW());
        SET ErrID = 0, ErrMsg = 'User disapproved successfully';
    END IF;
END
