-- Categories of a revenue head (entity RevenueCategorySetup); their sub-categories are in RevenueCategrpDetails.
CREATE TABLE RevenueCategorySetup (
    CategoryID INT NOT NULL AUTO_INCREMENT,
    CategoryName VARCHAR(200),
    RevenueID INT,
    MinID INT,
    InstitutionCode INT,
    Createdby VARCHAR(100),
    CreatedByID INT,
    DateCreated DATETIME DEFAULT CURRENT_TIMESTAMP,
    ModifiedBy VARCHAR(100),
    DateModified DATETIME,
    IsDeleted TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (CategoryID)
);
