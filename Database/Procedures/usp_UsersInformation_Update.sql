-- Edits a user's names and level (ViewUsers, ViewHarmonizedUsers UpadtetUserData). ErrID 0 on success, 7 when
-- another user of the state has the user name, 5 when there is no such user.
CREATE OR REPLACE PROCEDURE usp_UsersInformation_Update(IN UserID INT, IN UserName VARCHAR(100), IN FirstName VARCHAR(100),
    IN LastName VARCHAR(100), IN OtherNames VARCHAR(100), IN MinID INT, IN InstitutionCode INT, IN LastModifiedBy VARCHAR(100),
    IN LastModifiedByID INT, IN UserLevelID BIGINT, OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    IF EXISTS (SELECT 1 FROM UsersInformation u
               WHERE u.UserName = UserName AND u.InstitutionCode = InstitutionCode AND u.UserID <> UserID AND u.IsDeleted = 0) THEN
        SET ErrID = 7, ErrMsg = 'User name already exists, please use another one.';
    ELSEIF NOT EXISTS (SELECT 1 FROM UsersInformation u WHERE u.UserID = UserID AND u.IsDeleted = 0) THEN
        SET ErrID = 5, ErrMsg = 'User not found.';
    ELSE
        UPDATE UsersInformation u
        SET u.UserName = UserName, u.Email = UserName, u.FirstName = FirstName, u.LastName = LastName, u.OtherNames = OtherNames,
            u.UserLevelID = IFNULL(NULLIF(UserLevelID, 0), u.UserLevelID), u.LastModifiedBy = LastModifiedBy,
            u.LastModifiedByID = LastModifiedByID, u.DateLastmodified = NOW()
        WHERE u.UserID = UserID;
        SET ErrID = 0, ErrMsg = 'User updated successfully.';
    END IF;
END
