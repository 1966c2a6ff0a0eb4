-- The modules the board's (harmonized) administrator grants a user of level UserLevelID (ManageModule): every
-- active module (as BindHarmonizedUserModule).
CREATE OR REPLACE PROCEDURE uspUserAvailableMenuByHarmonizedAdmin(IN UserLevelID BIGINT, IN InstitutionCode INT)
BEGIN
    SELECT p.PanelID, p.PanelName, p.Description
    FROM Panels p
    WHERE p.IsActive = 1
    ORDER BY p.PanelID;
END
