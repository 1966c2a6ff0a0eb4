-- Removes a user (ViewUsers, ViewHarmonizedUsers DeleteUser): it is kept, marked deleted, so it no longer signs
-- in or shows. ErrID 3 when deleted, 6 when there is no such user.
CREATE OR REPLACE PROCEDURE usp_UsersInformation_Delete(IN UserID INT, OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    UPDATE UsersInformation u SET u.IsDeleted = 1, u.IsEnabled = 0, u.DateLastmodified = NOW()
    WHERE u.UserID = UserID AND u.IsDeleted = 0;
    IF ROW_COUNT() > 0 THEN
        SET ErrID = 3, ErrMsg = 'User deleted successfully.';
    ELSE
        SET ErrID = 6, ErrMsg = 'User not found.';
    END IF;
END
