-- A new administrator of an agency (UserProfiling), created by the signed-in administrator: approved and enabled at
-- once, it signs in after activating the account from the mailed link. Its own approvals count (MaxAppConstant) is
-- the state's USERCREATION count. Email holds what the page gives as the last name. UserID returns the new
-- user's id. ErrID 0 on success, 7 when the user name is taken in the state.
CREATE OR REPLACE PROCEDURE usp_UsersInformation_InsertAgencyAdmin(IN UserName VARCHAR(100), IN Password VARCHAR(500),
    IN VCode VARCHAR(500), IN FirstName VARCHAR(100), IN OtherNames VARCHAR(100), IN Email VARCHAR(200), IN MinID INT,
    IN MinName VARCHAR(200), IN StateName VARCHAR(200), IN InstitutionCode INT, IN ActivationCode UUID,
    IN CreatedByID INT, IN CreatedBy VARCHAR(100), IN UserLevelID BIGINT, OUT ErrMsg VARCHAR(500), OUT ErrID INT,
    INOUT UserID INT)
BEGIN
    IF EXISTS (SELECT 1 FROM UsersInformation u
               WHERE u.UserName = UserName AND u.InstitutionCode = InstitutionCode AND u.IsDeleted = 0) THEN
        SET ErrID = 7, ErrMsg = 'User name already exists, please use another one.', UserID = 0;
    ELSE
        INSERT INTO UsersInformation (UserName, Password, VCode, FirstName, OtherNames, LastName, Email, MinID, MinName,
            StateName, InstitutionCode, ActivationCode, CreatedByID, CreatedBy, UserLevelID, MaxAppConstant, MaxApprovedCount,
            ApprovalCount, IsEnabled, IsApproved, IsAccountActivated, CreatedDate)
        VALUES (UserName, Password, VCode, FirstName, OtherNames, Email, Email, MinID, MinName, StateName, InstitutionCode,
            IFNULL(ActivationCode, UUID()), CreatedByID, CreatedBy, UserLevelID,
            IFNULL((SELECT MAX(c.AppApprovalCount) FROM MaxApprovalCount c
                    WHERE c.InstitutionCode = InstitutionCode AND c.AppApprovalCode = 'USERCREATION'), 1),
            1, 1, 1, 1, 0, NOW());
        SET UserID = LAST_INSERT_ID(), ErrID = 0, ErrMsg = 'User created successfully, an activation mail has been sent.';
    END IF;
END
