-- The users an administrator manages (ViewUsers, ViewHarmonizedUsers, ViewUsersUpdated): the live users of the
-- state and agency; with a UserLevelID (the administrator's level: AgencyAdmin, HarmonizedAdmin) only the levels
-- below it. HarmonizedUserLevelId is taken and not used.
CREATE OR REPLACE PROCEDURE usp_UsersInformation_ListInstitution(IN InstitutionCode INT, IN MinID INT, IN UserLevelID BIGINT,
    IN HarmonizedUserLevelId BIGINT)
BEGIN
    SELECT u.UserID, u.FirstName, u.OtherNames, u.LastName, u.UserName, u.PwdExpired, u.IsEnabled, u.CreatedBy,
           u.IsApproved, u.UserLevelID, l.UserLevel
    FROM UsersInformation u
    LEFT JOIN UsersLevel l ON l.UserLevelID = u.UserLevelID
    WHERE u.IsDeleted = 0
      AND (InstitutionCode IS NULL OR u.InstitutionCode = InstitutionCode)
      AND (MinID IS NULL OR u.MinID = MinID)
      AND (UserLevelID IS NULL OR u.UserLevelID > UserLevelID)
    ORDER BY u.UserID;
END
