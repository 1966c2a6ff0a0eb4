-- Which agencies (and revenues) a business class/type of payer must appear under
-- (usp_CategoryDetailsMap_InsertBulk, SelectCategoryMapDetailsByBusinessTypeId, MapCategoriesWithMda).
CREATE TABLE CategoryDetailsMap (
    CategoryMapID INT NOT NULL AUTO_INCREMENT,
    BusinessClassId BIGINT,
    BusinessClassName VARCHAR(200),
    BusinessTypeId BIGINT,
    BusinessTypeName VARCHAR(200),
    MinID INT,
    MinName VARCHAR(200),
    RevenueId INT,
    InstitutionCode INT,
    Createdby VARCHAR(100),
    DateCreated DATETIME DEFAULT CURRENT_TIMESTAMP,
    IsDeleted TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (CategoryMapID)
);
