-- RegisterAssessment (RevCatTypeSetupServices.ManualRevenueCatategory_Bind): the categories of a revenue head.
-- A head without categories gives one blank row, which the page records as "Not Applicable".
CREATE OR REPLACE PROCEDURE usp_BindCategoryNameForManualAsst(IN MinID INT, IN InstitutionCode INT, IN RevenueID INT)
BEGIN
    SELECT c.CategoryID, c.CategoryName
    FROM RevenueCategorySetup c
    WHERE c.RevenueID = RevenueID AND c.MinID = MinID AND c.IsDeleted = 0
      AND (InstitutionCode IS NULL OR c.InstitutionCode IS NULL OR c.InstitutionCode = InstitutionCode)
    UNION ALL
    SELECT 0, ''
    FROM DUAL
    WHERE NOT EXISTS (SELECT 1 FROM RevenueCategorySetup x
                      WHERE x.RevenueID = RevenueID AND x.MinID = MinID AND x.IsDeleted = 0);
END
