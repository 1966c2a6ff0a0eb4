-- RegisterAssessment (RevCatTypeSetupServices.ManualRevenueSubCatategory_Bind): the sub-categories of a category.
-- A category without sub-categories (or the blank category) gives one blank row, recorded as "Not Applicable".
CREATE OR REPLACE PROCEDURE usp_BindSubCategoryNameForManualAsst(IN MinID INT, IN InstitutionCode INT, IN CategoryID INT)
BEGIN
    SELECT g.CategTypeID, g.CategoryGrpName
    FROM RevenueCategrpDetails g
    WHERE g.CategoryID = CategoryID AND g.MinID = MinID AND g.IsDeleted = 0
      AND (InstitutionCode IS NULL OR g.InstitutionCode IS NULL OR g.InstitutionCode = InstitutionCode)
    UNION ALL
    SELECT 0, ''
    FROM DUAL
    WHERE NOT EXISTS (SELECT 1 FROM RevenueCategrpDetails x
                      WHERE x.CategoryID = CategoryID AND x.MinID = MinID AND x.IsDeleted = 0);
END
