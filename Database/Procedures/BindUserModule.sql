-- The modules users of a level hold in the state (the user lists' level picker): what ManageModule granted them.
CREATE OR REPLACE PROCEDURE BindUserModule(IN InstitutionCode INT, IN UserLevelID BIGINT)
BEGIN
    SELECT DISTINCT p.PanelID, p.PanelName, p.Description
    FROM UserLevelPermission ulp
    JOIN Panels p ON p.PanelID = ulp.PanelID
    WHERE ulp.IsDeleted = 0 AND ulp.UserLevelID = UserLevelID AND ulp.InstitutionCode = InstitutionCode
    ORDER BY p.PanelID;
END
