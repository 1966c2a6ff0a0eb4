-- The category and sub-category (CategoryType = its CategoryGrpName) a rate setup applies to (entity RevCatTypeSetup).
CREATE TABLE RevenueCatTypeSetupDetails (
    RevCatTypeID INT NOT NULL AUTO_INCREMENT,
    RevdespID INT,
    RevenueID INT,
    CategoryID INT,
    CategoryName VARCHAR(200),
    CategTypeID INT,
    CategoryType VARCHAR(200),
    MinID INT,
    InstitutionCode INT,
    Createdby VARCHAR(100),
    CreatedByID INT,
    DateCreated DATETIME DEFAULT CURRENT_TIMESTAMP,
    IsDeleted TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (RevCatTypeID)
);
