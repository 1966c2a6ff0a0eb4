-- A row when the user may roll back assessment lines on PendingAsstDetails: users of the board's (harmonized) levels.
CREATE OR REPLACE PROCEDURE GetUserAssessmentDeletePermission(IN UserID INT, IN InstitutionCode INT)
BEGIN
    SELECT u.UserID, u.UserName, u.UserLevelID
    FROM UsersInformation u
    JOIN UsersLevel l ON l.UserLevelID = u.UserLevelID
    WHERE u.UserID = UserID AND u.InstitutionCode = InstitutionCode AND u.IsDeleted = 0 AND l.IsHarmonized = 1;
END
