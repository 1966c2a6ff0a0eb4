-- The amount of a rate setup (RevdespID / RevCatTypeID) at one location.
CREATE TABLE RevenueLocationSetupDetails (
    RevLocID INT NOT NULL AUTO_INCREMENT,
    RevdespID INT,
    RevCatTypeID INT,
    RevenueID INT,
    CategoryID INT,
    CategTypeID INT,
    LocationID INT,
    Amount DECIMAL(18,2) DEFAULT 0,
    MinID INT,
    InstitutionCode INT,
    IsApproved TINYINT(1) NOT NULL DEFAULT 0,
    MaxApprovedCount INT NOT NULL DEFAULT 0,
    ApprovalCount INT NOT NULL DEFAULT 0,
    MaxAppConstant INT NOT NULL DEFAULT 0,
    Createdby VARCHAR(100),
    CreatedByID INT,
    DateCreated DATETIME DEFAULT CURRENT_TIMESTAMP,
    LastModifiedBy VARCHAR(100),
    DateLastmodified DATETIME,
    IsDeleted TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (RevLocID)
);
