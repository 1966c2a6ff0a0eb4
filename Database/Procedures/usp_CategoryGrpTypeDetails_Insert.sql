-- Adds a category under a revenue head of an agency together with its sub-categories, the rows of the
-- table-valued parameter @CategoryGrpTypeDetails_Temp (CategoryGrpName), which arrives as a JSON array of rows.
-- ErrID 0 with the success text in ErrMsg; -1 when the revenue head is not the agency's, the name is
-- taken or no sub-category is given. CategID is the data access class's other spelling; it is not used.
CREATE OR REPLACE PROCEDURE usp_CategoryGrpTypeDetails_Insert(IN CategoryName VARCHAR(200), IN SecondRevenueID INT,
    IN MinID INT, IN Createdby VARCHAR(100), IN CreatedByID INT, IN InstitutionCode INT, IN SecondMinID INT,
    IN SecondCreatedby VARCHAR(100), IN SecondCreatedByID INT, OUT ErrMsg VARCHAR(1000), OUT ErrID INT,
    IN CategoryGrpTypeDetails_Temp LONGTEXT, IN CategID VARCHAR(200))
proc: BEGIN
    DECLARE NewCategoryID INT;
    IF NOT EXISTS (SELECT 1 FROM RevenueName rn WHERE rn.RevenueID = SecondRevenueID AND rn.MinID = MinID AND rn.IsDeleted = 0) THEN
        SET ErrID = -1, ErrMsg = 'Please select a revenue name';
        LEAVE proc;
    END IF;
    IF EXISTS (SELECT 1 FROM RevenueCategorySetup c WHERE c.RevenueID = SecondRevenueID AND c.MinID = MinID
               AND c.CategoryName = TRIM(CategoryName) AND c.IsDeleted = 0) THEN
        SET ErrID = -1, ErrMsg = CONCAT(TRIM(CategoryName), ' as category name already exist');
        LEAVE proc;
    END IF;
    IF NOT EXISTS (SELECT 1 FROM JSON_TABLE(IFNULL(CategoryGrpTypeDetails_Temp, '[]'), '$[*]'
                   COLUMNS (CategoryGrpName VARCHAR(200) PATH '$[0]')) t WHERE TRIM(t.CategoryGrpName) <> '') THEN
        SET ErrID = -1, ErrMsg = 'Please add at least one sub-category';
        LEAVE proc;
    END IF;
    INSERT INTO RevenueCategorySetup (CategoryName, RevenueID, MinID, InstitutionCode, Createdby, CreatedByID)
    VALUES (TRIM(CategoryName), SecondRevenueID, MinID, InstitutionCode, Createdby, CreatedByID);
    SET NewCategoryID = LAST_INSERT_ID();
    INSERT INTO RevenueCategrpDetails (CategoryGrpName, CategoryID, RevenueID, MinID, InstitutionCode, Createdby, CreatedByID)
    SELECT DISTINCT TRIM(t.CategoryGrpName), NewCategoryID, SecondRevenueID, MinID, InstitutionCode, Createdby, CreatedByID
    FROM JSON_TABLE(CategoryGrpTypeDetails_Temp, '$[*]' COLUMNS (CategoryGrpName VARCHAR(200) PATH '$[0]')) t
    WHERE TRIM(t.CategoryGrpName) <> '';
    SET ErrID = 0, ErrMsg = CONCAT('Category saved successfully with ', ROW_COUNT(), ' sub-categories');
END
