-- Whether a category of this name already exists under the revenue head: ResponseCode '0' and the existing
-- category when it does, ResponseCode '1' (and no category) when the name is free.
CREATE OR REPLACE PROCEDURE Stp_RevCategoryCheck(IN CategoryName VARCHAR(200), IN InstitutionCode INT, IN MinID INT, IN RevenueID INT)
BEGIN
    IF EXISTS (SELECT 1 FROM RevenueCategorySetup c
               WHERE c.RevenueID = RevenueID AND c.MinID = MinID AND c.InstitutionCode = InstitutionCode
                 AND c.CategoryName = TRIM(CategoryName) AND c.IsDeleted = 0) THEN
        SELECT '0' AS ResponseCode, 'Category name already exists' AS ResponseMsg;
        SELECT c.CategoryID, c.CategoryName, c.RevenueID
        FROM RevenueCategorySetup c
        WHERE c.RevenueID = RevenueID AND c.MinID = MinID AND c.InstitutionCode = InstitutionCode
          AND c.CategoryName = TRIM(CategoryName) AND c.IsDeleted = 0
        LIMIT 1;
    ELSE
        SELECT '1' AS ResponseCode, 'Category name is free' AS ResponseMsg;
    END IF;
END
