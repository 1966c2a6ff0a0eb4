CREATE TABLE UserLevelPermission (
    PermissionID INT NOT NULL AUTO_INCREMENT,
    PanelID BIGINT NOT NULL,
    UserLevelID BIGINT,
    UserID INT,
    InstitutionCode INT,
    Createdby VARCHAR(100),
    CreatedByID INT,
    DateCreated DATETIME DEFAULT CURRENT_TIMESTAMP,
    IsDeleted TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (PermissionID)
);
