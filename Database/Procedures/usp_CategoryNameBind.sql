-- Page methods PopulateSubCategory (RevCatTypeSetupServices.RevenueCatTypeSetupDetails_List): the sub-categories
-- (category types) of a category that have an approved rate.
CREATE OR REPLACE PROCEDURE usp_CategoryNameBind(IN MinID INT, IN InstitutionCode INT, IN CategoryID INT)
BEGIN
    SELECT DISTINCT v.CategTypeID, v.CategoryType
    FROM VwRevCatTypeLocComp v
    WHERE v.CategoryID = CategoryID AND v.MinID = MinID
      AND (InstitutionCode IS NULL OR v.InstitutionCode = InstitutionCode)
      AND v.IsApproved = 1 AND v.IsApprovedForLocal = 1 AND v.IsDeleted = 0
    ORDER BY v.CategoryType;
END
