-- Enables a user (the user lists' approve button; ViewUsersUpdated): isEnable is 1.
CREATE OR REPLACE PROCEDURE usp_EnableUserinfo(IN isEnable TINYINT(1), IN userID INT)
BEGIN
    UPDATE UsersInformation u SET u.IsEnabled = isEnable, u.DateLastmodified = NOW()
    WHERE u.UserID = userID AND u.IsDeleted = 0;
END
