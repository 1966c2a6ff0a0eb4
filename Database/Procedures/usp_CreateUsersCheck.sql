-- UserProfiling checks a user name as it is typed: ErrID 1 when the state already has it, else 0.
CREATE OR REPLACE PROCEDURE usp_CreateUsersCheck(IN InstitutionCode INT, IN UserName VARCHAR(100), OUT ErrMsg VARCHAR(500),
    OUT ErrID INT)
BEGIN
    IF EXISTS (SELECT 1 FROM UsersInformation u
               WHERE u.UserName = TRIM(LOWER(UserName)) AND u.InstitutionCode = InstitutionCode AND u.IsDeleted = 0) THEN
        SET ErrID = 1, ErrMsg = 'User name already exists, please use another one.';
    ELSE
        SET ErrID = 0, ErrMsg = 'User name is available.';
    END IF;
END
