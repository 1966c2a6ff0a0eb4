-- Revokes a module (PanelID) from a user (ManageModule). ErrID 1 when revoked, 0 when the user does not hold it.
CREATE OR REPLACE PROCEDURE uspRemoveUserLevelPermission(IN PanelID BIGINT, IN UserID INT, IN InstitutionCode INT,
    IN Createdby VARCHAR(100), IN CreatedByID INT, OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    UPDATE UserLevelPermission ulp SET ulp.IsDeleted = 1
    WHERE ulp.PanelID = PanelID AND ulp.UserID = UserID AND ulp.InstitutionCode = InstitutionCode AND ulp.IsDeleted = 0;
    IF ROW_COUNT() > 0 THEN
        SET ErrID = 1, ErrMsg = 'Module removed successfully.';
    ELSE
        SET ErrID = 0, ErrMsg = 'The module is not assigned to the user.';
    END IF;
END
