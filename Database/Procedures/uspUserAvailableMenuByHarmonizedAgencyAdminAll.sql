-- Every module the board's (harmonized) administrator grants (ManageModule's "all modules"): every active module.
CREATE OR REPLACE PROCEDURE uspUserAvailableMenuByHarmonizedAgencyAdminAll(IN InstitutionCode INT)
BEGIN
    SELECT p.PanelID, p.PanelName, p.Description
    FROM Panels p
    WHERE p.IsActive = 1
    ORDER BY p.PanelID;
END
