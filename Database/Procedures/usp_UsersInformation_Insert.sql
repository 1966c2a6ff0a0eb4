-- A new user of an agency (ViewUsers, ViewHarmonizedUsers InsertUserData): not approved, not enabled and not
-- activated yet; it waits for MaxApprovedCount approvals (~/Manage), whose last one mails the activation link.
-- ErrID 0 on success, 7 when the user name is taken in the state.
CREATE OR REPLACE PROCEDURE usp_UsersInformation_Insert(IN UserName VARCHAR(100), IN Password VARCHAR(500),
    IN VCode VARCHAR(500), IN FirstName VARCHAR(100), IN OtherNames VARCHAR(100), IN LastName VARCHAR(100), IN MinID INT,
    IN MinName VARCHAR(200), IN StateName VARCHAR(200), IN InstitutionCode INT, IN ActivationCode UUID,
    IN CreatedByID INT, IN CreatedBy VARCHAR(100), IN MaxAppConstant INT, IN MaxApprovedCount INT, IN UserLevelID BIGINT,
    OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    IF EXISTS (SELECT 1 FROM UsersInformation u
               WHERE u.UserName = UserName AND u.InstitutionCode = InstitutionCode AND u.IsDeleted = 0) THEN
        SET ErrID = 7, ErrMsg = 'User name already exists, please use another one.';
    ELSE
        INSERT INTO UsersInformation (UserName, Password, VCode, FirstName, OtherNames, LastName, Email, MinID, MinName,
            StateName, InstitutionCode, ActivationCode, CreatedByID, CreatedBy, MaxAppConstant, MaxApprovedCount, UserLevelID,
            IsEnabled, IsApproved, IsAccountActivated, CreatedDate)
        VALUES (UserName, Password, VCode, FirstName, OtherNames, LastName, UserName, MinID, MinName, StateName, InstitutionCode,
            IFNULL(ActivationCode, UUID()), CreatedByID, CreatedBy, IFNULL(MaxAppConstant, 0), IFNULL(MaxApprovedCount, 0),
            UserLevelID, 0, 0, 0, NOW());
        SET ErrID = 0, ErrMsg = 'User created successfully, awaiting approval.';
    END IF;
END
