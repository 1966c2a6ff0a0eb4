-- The user levels an administrator of level UserLevelID gives (ViewUsers, ViewHarmonizedUsers, ManageModule):
-- the levels below it.
CREATE OR REPLACE PROCEDURE BindAgencyUserLevel(IN UserLevelID BIGINT, IN InstitutionCode INT)
BEGIN
    SELECT l.UserLevelID, l.UserLevel, l.Description
    FROM UsersLevel l
    WHERE l.IsDeleted = 0 AND l.UserLevelID > UserLevelID
    ORDER BY l.UserLevelID;
END
