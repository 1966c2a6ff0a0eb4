-- The modules (Panels) an agency's users are given (UserProfiling for an agency administrator, the user lists'
-- BindAgencyUserModule): the active modules that are not the board's alone (IsHarmonized = 0).
CREATE OR REPLACE PROCEDURE BindAgencyUserModule(IN InstitutionCode INT, IN UserLevelID BIGINT)
BEGIN
    SELECT p.PanelID, p.PanelName, p.Description
    FROM Panels p
    WHERE p.IsActive = 1 AND p.IsHarmonized = 0
    ORDER BY p.PanelID;
END
