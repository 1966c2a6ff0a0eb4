-- Locations (named per revenue head) at which rates apply.
CREATE TABLE RevenueLocation (
    LocationID INT NOT NULL AUTO_INCREMENT,
    LocationName VARCHAR(200),
    RevenueID INT,
    RevenueName VARCHAR(200),
    MinID INT,
    InstitutionCode INT,
    ModuleID INT,
    IsApproved TINYINT(1) NOT NULL DEFAULT 0,
    MaxApprovedCount INT NOT NULL DEFAULT 0,
    ApprovalCount INT NOT NULL DEFAULT 0,
    MaxAppConstant INT NOT NULL DEFAULT 0,
    DisapproveComment VARCHAR(500),
    Createdby VARCHAR(100),
    CreatedbyID INT,
    DateCreated DATETIME DEFAULT CURRENT_TIMESTAMP,
    LastModifiedBy VARCHAR(100),
    DateLastmodified DATETIME,
    IsDeleted TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (LocationID)
);
