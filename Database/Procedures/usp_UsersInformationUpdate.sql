-- The inline edit of the user lists (ViewUsers, ViewHarmonizedUsers): the names of the agency's user with that user
-- name. ErrID 2 when updated, 5 when the agency has no such user.
CREATE OR REPLACE PROCEDURE usp_UsersInformationUpdate(IN UserName VARCHAR(100), IN FirstName VARCHAR(100),
    IN LastName VARCHAR(100), IN OtherNames VARCHAR(100), IN LastModifiedBy VARCHAR(100), IN MinID INT, IN InstitutionCode INT,
    OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    UPDATE UsersInformation u
    SET u.FirstName = FirstName, u.LastName = LastName, u.OtherNames = OtherNames, u.LastModifiedBy = LastModifiedBy,
        u.DateLastmodified = NOW()
    WHERE u.UserName = UserName AND u.MinID = MinID AND u.InstitutionCode = InstitutionCode AND u.IsDeleted = 0;
    IF ROW_COUNT() > 0 THEN
        SET ErrID = 2, ErrMsg = 'User updated successfully.';
    ELSE
        SET ErrID = 5, ErrMsg = 'User not found.';
    END IF;
END
