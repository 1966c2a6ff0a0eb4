-- Grants a module (PanelID) to a user at its level (ManageModule, UserProfiling): one live row per user and
-- module in UserLevelPermission, which the menus (uspUserCurrentMenu, usp_RetrieveMenu, BindUserModule) read.
-- ErrID 1 when granted; 0 when the module does not exist or the user holds it already.
CREATE OR REPLACE PROCEDURE uspInsertIntoUserLevelPermission(IN PanelID BIGINT, IN UserID INT, IN UserLevelID BIGINT,
    IN InstitutionCode INT, IN Createdby VARCHAR(100), IN CreatedByID INT, OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    IF NOT EXISTS (SELECT 1 FROM Panels p WHERE p.PanelID = PanelID AND p.IsActive = 1) THEN
        SET ErrID = 0, ErrMsg = 'Please select a valid module.';
    ELSEIF EXISTS (SELECT 1 FROM UserLevelPermission ulp
                   WHERE ulp.PanelID = PanelID AND ulp.UserID <=> UserID AND ulp.InstitutionCode = InstitutionCode
                     AND ulp.IsDeleted = 0) THEN
        SET ErrID = 0, ErrMsg = 'The module is assigned already.';
    ELSE
        INSERT INTO UserLevelPermission (PanelID, UserID, UserLevelID, InstitutionCode, Createdby, CreatedByID, DateCreated)
        VALUES (PanelID, UserID, UserLevelID, InstitutionCode, Createdby, CreatedByID, NOW());
        SET ErrID = 1, ErrMsg = 'Module assigned successfully.';
    END IF;
END
