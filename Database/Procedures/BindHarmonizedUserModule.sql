-- The modules (Panels) the board's (harmonized) users are given (UserProfiling for a harmonized administrator):
-- every active module.
CREATE OR REPLACE PROCEDURE BindHarmonizedUserModule(IN InstitutionCode INT)
BEGIN
    SELECT p.PanelID, p.PanelName, p.Description
    FROM Panels p
    WHERE p.IsActive = 1
    ORDER BY p.PanelID;
END
