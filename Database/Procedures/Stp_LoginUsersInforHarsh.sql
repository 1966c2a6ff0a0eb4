-- Sign-in, first step: the user's stored password hash and salt (VCode). Two result sets when the user
-- exists (ResponseCode '0', then the user), one otherwise.
CREATE OR REPLACE PROCEDURE Stp_LoginUsersInforHarsh(IN UserName VARCHAR(100), IN InstitutionCode INT)
BEGIN
    IF EXISTS (SELECT 1 FROM UsersInformation u
               WHERE u.UserName = UserName AND u.InstitutionCode = InstitutionCode AND u.IsDeleted = 0) THEN
        SELECT '0' AS ResponseCode, 'User found' AS ResponseMsg;
        SELECT u.UserName, u.Password, u.VCode, u.InstitutionCode, u.IsLocked, u.IsEnabled, u.IsApproved
        FROM UsersInformation u
        WHERE u.UserName = UserName AND u.InstitutionCode = InstitutionCode AND u.IsDeleted = 0;
    ELSE
        SELECT '1' AS ResponseCode, 'Invalid user name for the selected state.' AS ResponseMsg;
    END IF;
END
