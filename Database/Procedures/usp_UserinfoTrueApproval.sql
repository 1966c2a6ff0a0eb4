-- One approval of a new user (~/Manage): counts it, and approves the user once the count reaches its
-- MaxApprovedCount. The approval goes into ApprovalDetails (UserID the user; 'Pending' while more are needed).
-- ErrID 0 is success.
CREATE OR REPLACE PROCEDURE usp_UserinfoTrueApproval(IN UserID INT, IN ApprovalCount INT, IN CreatedByID INT,
    IN CreatedBy VARCHAR(100), IN ModuleID BIGINT, IN RecordApproveID BIGINT, IN ApprovalID INT, IN ApprovalBy VARCHAR(100),
    OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    DECLARE newCount INT;
    DECLARE maxCount INT;
    IF NOT EXISTS (SELECT 1 FROM UsersInformation u WHERE u.UserID = UserID AND u.IsDeleted = 0 AND u.IsApproved = 0) THEN
        SET ErrID = 5, ErrMsg = 'The user is not awaiting approval';
    ELSEIF EXISTS (SELECT 1 FROM ApprovalDetails ad
                   WHERE ad.UserID = UserID AND ad.ApprovalID = ApprovalID AND ad.ApprovalStatus = 1
                     AND ad.RecordStatus = 'Pending' AND ad.IsDeleted = 0) THEN
        SET ErrID = -1, ErrMsg = 'You have already approved this user';
    ELSE
        SELECT u.ApprovalCount + 1, GREATEST(u.MaxApprovedCount, 1) INTO newCount, maxCount
        FROM UsersInformation u WHERE u.UserID = UserID;
        UPDATE UsersInformation u
        SET u.ApprovalCount = newCount, u.IsApproved = (newCount >= maxCount), u.LastModifiedBy = ApprovalBy,
            u.DateLastmodified = NOW()
        WHERE u.UserID = UserID;
        INSERT INTO ApprovalDetails (ModuleID, RecordApproveID, ApprovalID, ApprovalBy, ApprovalStatus, ApprovalCount,
            RecordStatus, UserID, CreatedBy, CreatedByID, DateApproved)
        VALUES (ModuleID, RecordApproveID, ApprovalID, ApprovalBy, 1, newCount, 'Pending', UserID, CreatedBy, CreatedByID, NOW());
        SET ErrID = 0;
        IF newCount >= maxCount THEN
            UPDATE ApprovalDetails ad SET ad.RecordStatus = 'Approved'
            WHERE ad.UserID = UserID AND ad.ApprovalStatus = 1 AND ad.RecordStatus = 'Pending';
            SET ErrMsg = 'User approved successfully';
        ELSE
            SET ErrMsg = CONCAT('Approval recorded: ', newCount, ' of ', maxCount, ' approvals');
        END IF;
    END IF;
END
