-- The modules an agency administrator grants a user of level UserLevelID (ManageModule): the agency's modules,
-- the active ones that are not the board's alone (as BindAgencyUserModule).
CREATE OR REPLACE PROCEDURE uspUserAvailableMenuByAgencyAdmin(IN UserLevelID BIGINT, IN InstitutionCode INT)
BEGIN
    SELECT p.PanelID, p.PanelName, p.Description
    FROM Panels p
    WHERE p.IsActive = 1 AND p.IsHarmonized = 0
    ORDER BY p.PanelID;
END
