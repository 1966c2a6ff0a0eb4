-- Adds more sub-categories (the rows of @CategoryGrpTypeDetails_Temp: CategoryGrpName) under an existing
-- category of an agency; names the category already has are skipped. ErrID 0 with the success text in ErrMsg.
CREATE OR REPLACE PROCEDURE usp_InsertMoreSubCatDetails(IN CategoryID INT, IN MinID INT, IN Createdby VARCHAR(100),
    IN CreatedByID INT, OUT ErrMsg VARCHAR(1000), OUT ErrID INT, IN CategoryGrpTypeDetails_Temp LONGTEXT)
proc: BEGIN
    DECLARE Added INT;
    IF NOT EXISTS (SELECT 1 FROM RevenueCategorySetup c WHERE c.CategoryID = CategoryID AND c.MinID = MinID AND c.IsDeleted = 0) THEN
        SET ErrID = -1, ErrMsg = 'Category not found';
        LEAVE proc;
    END IF;
    INSERT INTO RevenueCategrpDetails (CategoryGrpName, CategoryID, RevenueID, MinID, InstitutionCode, Createdby, CreatedByID)
    SELECT DISTINCT TRIM(t.CategoryGrpName), c.CategoryID, c.RevenueID, c.MinID, c.InstitutionCode, Createdby, CreatedByID
    FROM JSON_TABLE(IFNULL(CategoryGrpTypeDetails_Temp, '[]'), '$[*]' COLUMNS (CategoryGrpName VARCHAR(200) PATH '$[0]')) t
    JOIN RevenueCategorySetup c ON c.CategoryID = CategoryID
    WHERE TRIM(t.CategoryGrpName) <> ''
      AND NOT EXISTS (SELECT 1 FROM RevenueCategrpDetails s WHERE s.CategoryID = c.CategoryID
                      AND s.CategoryGrpName = TRIM(t.CategoryGrpName) AND s.IsDeleted = 0);
    SET Added = ROW_COUNT();
    IF Added = 0 THEN
        SET ErrID = -1, ErrMsg = 'No new sub-category to add';
    ELSE
        SET ErrID = 0, ErrMsg = CONCAT(Added, ' sub-categories added successfully');
    END IF;
END
