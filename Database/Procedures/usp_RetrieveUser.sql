-- The user just created by UserProfiling, with its level's name and activation code, for the activation mail.
CREATE OR REPLACE PROCEDURE usp_RetrieveUser(IN InstitutionCode INT, IN UserName VARCHAR(100))
BEGIN
    SELECT u.UserID, u.UserName, u.FirstName, u.LastName, u.ActivationCode, u.UserLevelID, l.UserLevel
    FROM UsersInformation u
    LEFT JOIN UsersLevel l ON l.UserLevelID = u.UserLevelID
    WHERE u.UserName = UserName AND u.InstitutionCode = InstitutionCode AND u.IsDeleted = 0;
END
