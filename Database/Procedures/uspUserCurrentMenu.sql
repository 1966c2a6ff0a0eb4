-- The modules a user holds (ManageModule's current list).
CREATE OR REPLACE PROCEDURE uspUserCurrentMenu(IN UserID INT, IN InstitutionCode INT)
BEGIN
    SELECT p.PanelID, p.PanelName, p.Description
    FROM UserLevelPermission ulp
    JOIN Panels p ON p.PanelID = ulp.PanelID
    WHERE ulp.UserID = UserID AND ulp.InstitutionCode = InstitutionCode AND ulp.IsDeleted = 0 AND p.IsActive = 1
    ORDER BY p.PanelID;
END
