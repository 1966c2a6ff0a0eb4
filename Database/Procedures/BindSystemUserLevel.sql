-- The user levels the signed-in user (level UserLevelID) creates profiles at (UserProfiling): the levels below it.
CREATE OR REPLACE PROCEDURE BindSystemUserLevel(IN InstitutionCode INT, IN UserLevelID BIGINT)
BEGIN
    SELECT l.UserLevelID, l.UserLevel, l.Description
    FROM UsersLevel l
    WHERE l.IsDeleted = 0 AND l.UserLevelID > UserLevelID
    ORDER BY l.UserLevelID;
END
