-- Renames a category of an agency's revenue head and carries the new name into the sub-categories' rate
-- setups, payer setups and assessment lines that copy it. Returns 0 when renamed, 1 when the name is empty,
-- taken by another category of the revenue head, or the category is not the agency's.
CREATE OR REPLACE PROCEDURE Update_CategoryNameSetup(IN MinID INT, IN InstitutionCode INT, IN CategoryID INT,
    IN RevenueID INT, IN CategoryName VARCHAR(200), IN CreatedBy VARCHAR(100), IN CreatedByID INT)
proc: BEGIN
    IF TRIM(IFNULL(CategoryName, '')) = ''
       OR NOT EXISTS (SELECT 1 FROM RevenueCategorySetup c WHERE c.CategoryID = CategoryID AND c.RevenueID = RevenueID
                      AND c.MinID = MinID AND c.InstitutionCode = InstitutionCode AND c.IsDeleted = 0)
       OR EXISTS (SELECT 1 FROM RevenueCategorySetup c WHERE c.RevenueID = RevenueID AND c.CategoryID <> CategoryID
                  AND c.CategoryName = TRIM(CategoryName) AND c.IsDeleted = 0) THEN
        SELECT 1 AS RetVal;
        LEAVE proc;
    END IF;
    UPDATE RevenueCategorySetup c
    SET c.CategoryName = TRIM(CategoryName), c.ModifiedBy = CreatedBy, c.DateModified = NOW()
    WHERE c.CategoryID = CategoryID;
    UPDATE RevenueCatTypeSetupDetails rc SET rc.CategoryName = TRIM(CategoryName) WHERE rc.CategoryID = CategoryID;
    UPDATE RevenuePayerSetup p SET p.CategoryName = TRIM(CategoryName) WHERE p.CategoryID = CategoryID;
    UPDATE PayerAssessDetails d SET d.CategoryName = TRIM(CategoryName) WHERE d.CategoryID = CategoryID;
    SELECT 0 AS RetVal;
END
