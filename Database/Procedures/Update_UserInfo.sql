-- UserActivation (~/active): a new account is created with the password "password"; activating it checks
-- that one (OldPassword, hashed with the stored salt), sets the user's own password with its new salt and
-- marks the account activated. The password's age (EnabledDate) starts now. Answers -1 when the code's user
-- is not found with that old password in the state, else 1.
CREATE OR REPLACE PROCEDURE Update_UserInfo(IN Password VARCHAR(500), IN OldPassword VARCHAR(500), IN UserID INT,
    IN NewVCode VARCHAR(500), IN InstitutionCode INT)
BEGIN
    UPDATE UsersInformation u
    SET u.Password = Password, u.VCode = NewVCode, u.IsAccountActivated = 1, u.AccountActivatedDate = NOW(),
        u.EnabledDate = NOW(), u.PwdExpired = 0, u.DateLastmodified = NOW()
    WHERE u.UserID = UserID AND u.Password = OldPassword AND u.InstitutionCode = InstitutionCode
      AND u.IsDeleted = 0;
    IF ROW_COUNT() = 0 THEN
        SELECT -1 AS Result;
    ELSE
        SELECT 1 AS Result;
    END IF;
END
