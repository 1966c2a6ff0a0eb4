-- The new users of the agency awaiting approval (~/Manage), without the approver and those the approver has
-- approved already (a 'Pending' approval of theirs in ApprovalDetails). It only reads: the page runs it twice.
CREATE OR REPLACE PROCEDURE usp_UsersInforApproval(IN InstitutionCode INT, IN MinID INT, IN UserID INT)
BEGIN
    SELECT u.UserID, u.FirstName, u.OtherNames, u.LastName, u.UserName, u.Password, u.WrongLoginAttempt, u.IsEnabled,
           u.IsLocked, u.MinID, u.MinName, u.StateName, u.InstitutionCode, u.CreatedDate, u.CreatedBy, u.CreatedByID,
           u.IsDeleted, u.LastModifiedBy, u.DateLastmodified, u.IsApproved, u.MaxApprovedCount, u.ApprovalCount,
           u.MaxAppConstant, u.UserLevelID
    FROM UsersInformation u
    WHERE u.IsApproved = 0 AND u.IsDeleted = 0
      AND (InstitutionCode IS NULL OR u.InstitutionCode = InstitutionCode)
      AND (MinID IS NULL OR u.MinID = MinID)
      AND (UserID IS NULL OR (u.UserID <> UserID
           AND NOT EXISTS (SELECT 1 FROM ApprovalDetails ad
                           WHERE ad.UserID = u.UserID AND ad.ApprovalID = UserID AND ad.ApprovalStatus = 1
                             AND ad.RecordStatus = 'Pending' AND ad.IsDeleted = 0)))
    ORDER BY u.UserID;
END
