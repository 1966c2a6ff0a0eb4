-- Every module an agency administrator grants (ManageModule's "all modules"): as uspUserAvailableMenuByAgencyAdmin.
CREATE OR REPLACE PROCEDURE uspUserAvailableMenuByAgencyAdminAll(IN InstitutionCode INT)
BEGIN
    SELECT p.PanelID, p.PanelName, p.Description
    FROM Panels p
    WHERE p.IsActive = 1 AND p.IsHarmonized = 0
    ORDER BY p.PanelID;
END
