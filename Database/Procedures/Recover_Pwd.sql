-- ResetPassword (~/ResetPassword, the link of the recovery mail): sets a new password with its new salt for
-- the user the mail's activation code named; the password's age (EnabledDate) starts again. Answers -1 when
-- there is no such user, else 1.
CREATE OR REPLACE PROCEDURE Recover_Pwd(IN Password VARCHAR(500), IN UserID INT, IN VCode VARCHAR(500))
BEGIN
    UPDATE UsersInformation u
    SET u.Password = Password, u.VCode = VCode, u.EnabledDate = NOW(), u.PwdExpired = 0,
        u.WrongLoginAttempt = 0, u.DateLastmodified = NOW()
    WHERE u.UserID = UserID AND u.IsDeleted = 0;
    IF ROW_COUNT() = 0 THEN
        SELECT -1 AS Result;
    ELSE
        SELECT 1 AS Result;
    END IF;
END
