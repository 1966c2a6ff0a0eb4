CREATE OR REPLACE PROCEDURE usp_UsersInformation_List(IN UserID INT)
BEGIN
    SELECT u.UserID, u.UserName, u.Password, u.WrongLoginAttempt, u.IsEnabled, u.IsLocked, u.MinID, u.MinName,
           u.StateName, u.InstitutionCode, u.CreatedDate, u.CreatedBy, u.IsDeleted, u.LastModifiedBy,
           u.DateLastmodified, u.IsApproved, u.MaxApprovedCount, u.ApprovalCount, u.UserLevelID
    FROM UsersInformation u
    WHERE u.IsDeleted = 0 AND (UserID IS NULL OR u.UserID = UserID)
    ORDER BY u.UserID;
END
