-- Sub-categories (CategoryGrpName) of a category.
CREATE TABLE RevenueCategrpDetails (
    CategTypeID INT NOT NULL AUTO_INCREMENT,
    CategoryGrpName VARCHAR(200),
    CategoryID INT,
    RevenueID INT,
    MinID INT,
    InstitutionCode INT,
    Createdby VARCHAR(100),
    CreatedByID INT,
    DateCreated DATETIME DEFAULT CURRENT_TIMESTAMP,
    ModifiedBy VARCHAR(100),
    DateModified DATETIME,
    IsDeleted TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (CategTypeID)
);
