-- Sign-in, second step: checks the password hash and returns what the session needs (ResponseCode '0',
-- then the user with its agency and state). A wrong password counts a failed attempt.
CREATE OR REPLACE PROCEDURE Stp_LoginAcessVerification(IN UserName VARCHAR(100), IN Password VARCHAR(500), IN InstitutionCode INT)
BEGIN
    IF EXISTS (SELECT 1 FROM UsersInformation u
               WHERE u.UserName = UserName AND u.InstitutionCode = InstitutionCode
                 AND u.Password = Password AND u.IsDeleted = 0) THEN
        UPDATE UsersInformation u SET u.WrongLoginAttempt = 0
        WHERE u.UserName = UserName AND u.InstitutionCode = InstitutionCode;
        SELECT '0' AS ResponseCode, 'Login successful' AS ResponseMsg;
        SELECT u.UserID, u.UserName, u.Password, u.FirstName, u.LastName, u.CreatedBy,
               IFNULL(u.CreatedByID, 0) AS CreatedByID, u.MaxAppConstant, IFNULL(u.UserLevelID, 0) AS UserLevelID,
               IFNULL(m.AssessmentTypeId, 0) AS AssessmentTypeId, IFNULL(u.MinID, 0) AS MinID,
               IFNULL(m.MinName, u.MinName) AS MinName, m.MinistryCode, i.StateID, i.StateName,
               m.HarmonizedStatus, m.QuantityBase, m.NonAssBaseSetUp, u.IsAccountActivated,
               u.InstitutionCode, u.EnabledDate
        FROM UsersInformation u
        LEFT JOIN Ministry m ON m.MinID = u.MinID
        LEFT JOIN Institution i ON i.InstitutionCode = u.InstitutionCode
        WHERE u.UserName = UserName AND u.InstitutionCode = InstitutionCode AND u.IsDeleted = 0;
    ELSE
        UPDATE UsersInformation u SET u.WrongLoginAttempt = u.WrongLoginAttempt + 1
        WHERE u.UserName = UserName AND u.InstitutionCode = InstitutionCode;
        SELECT '1' AS ResponseCode, 'Unauthorized User, contact the administrator.' AS ResponseMsg;
    END IF;
END
