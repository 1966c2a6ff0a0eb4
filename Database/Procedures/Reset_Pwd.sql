-- ChangedPassword (~/Change, ~/ResetPass): changes one's own password when the old one matches. The new hash
-- comes with its new salt (VCode); the password's age (EnabledDate, which sign-in checks) starts again.
-- The user is found by UserID (the page looked it up by name and state). Answers -1 when the old password
-- is wrong, else 1.
CREATE OR REPLACE PROCEDURE Reset_Pwd(IN OldPassword VARCHAR(500), IN NewPassword VARCHAR(500), IN UserID INT,
    IN NewVCode VARCHAR(500), IN InstitutionCode INT)
BEGIN
    UPDATE UsersInformation u
    SET u.Password = NewPassword, u.VCode = NewVCode, u.EnabledDate = NOW(), u.PwdExpired = 0,
        u.WrongLoginAttempt = 0, u.DateLastmodified = NOW()
    WHERE u.UserID = UserID AND u.Password = OldPassword AND u.IsDeleted = 0;
    IF ROW_COUNT() = 0 THEN
        SELECT -1 AS Result;
    ELSE
        SELECT 1 AS Result;
    END IF;
END
