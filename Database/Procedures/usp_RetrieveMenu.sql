-- The signed-in user's menu: the modules the user holds (ManageModule.TableDatas).
CREATE OR REPLACE PROCEDURE usp_RetrieveMenu(IN UserID INT, IN InstitutionCode INT)
BEGIN
    SELECT p.PanelID, p.PanelName, p.Description, p.ParentPanelID
    FROM UserLevelPermission ulp
    JOIN Panels p ON p.PanelID = ulp.PanelID
    WHERE ulp.UserID = UserID AND ulp.InstitutionCode = InstitutionCode AND ulp.IsDeleted = 0 AND p.IsActive = 1
    ORDER BY p.PanelID;
END
