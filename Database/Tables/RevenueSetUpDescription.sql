-- A rate setup of a revenue head: alias, frequency and mode (entity RevSetUpDescp).
CREATE TABLE RevenueSetUpDescription (
    RevdespID INT NOT NULL AUTO_INCREMENT,
    RevenueID INT,
    Alias VARCHAR(200),
    FrequencyID INT,
    RevenueModeID INT,
    MinID INT,
    InstitutionCode INT,
    ModuleID INT,
    IsChargedOnce TINYINT(1) NOT NULL DEFAULT 0,
    IsApproved TINYINT(1) NOT NULL DEFAULT 0,
    MaxApprovedCount INT NOT NULL DEFAULT 0,
    ApprovalCount INT NOT NULL DEFAULT 0,
    MaxAppConstant INT NOT NULL DEFAULT 0,
    Createdby VARCHAR(100),
    CreatedByID INT,
    DateCreated DATETIME DEFAULT CURRENT_TIMESTAMP,
    LastModifiedBy VARCHAR(100),
    LastModifiedDate DATETIME,
    DisapproveComment VARCHAR(500),
    IsDeleted TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (RevdespID)
);
