-- The user levels an administrator of level UserLevelID creates users at (ViewUsers, ViewHarmonizedUsers page
-- methods): the levels below it.
CREATE OR REPLACE PROCEDURE BindAgencyAdminUserLevel(IN InstitutionCode INT, IN UserLevelID BIGINT)
BEGIN
    SELECT l.UserLevelID, l.UserLevel, l.Description
    FROM UsersLevel l
    WHERE l.IsDeleted = 0 AND l.UserLevelID > UserLevelID
    ORDER BY l.UserLevelID;
END
