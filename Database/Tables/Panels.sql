-- The modules (menu panels) granted per user level; PanelID BIGINT as the pages read Field<long>("PanelID").
CREATE TABLE Panels (
    PanelID BIGINT NOT NULL AUTO_INCREMENT,
    PanelName VARCHAR(200),
    Description VARCHAR(500),
    ParentPanelID BIGINT,
    IsHarmonized TINYINT(1) NOT NULL DEFAULT 0,
    IsActive TINYINT(1) NOT NULL DEFAULT 1,
    PRIMARY KEY (PanelID)
);
