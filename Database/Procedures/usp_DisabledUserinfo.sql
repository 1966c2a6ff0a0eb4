-- Disables a user (the user lists' disapprove button): isEnable is 0.
CREATE OR REPLACE PROCEDURE usp_DisabledUserinfo(IN isEnable TINYINT(1), IN userID INT)
BEGIN
    UPDATE UsersInformation u SET u.IsEnabled = isEnable, u.DateLastmodified = NOW()
    WHERE u.UserID = userID AND u.IsDeleted = 0;
END
