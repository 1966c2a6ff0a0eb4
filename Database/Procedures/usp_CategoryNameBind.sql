-- Sub-categories (CategoryType) of a category that have an approved rate in the agency
-- (RevenueCatTypeSetupDetails_List).
CREATE OR REPLACE PROCEDURE usp_CategoryNameBind(IN MinID INT, IN InstitutionCode INT, IN CategoryID INT)
BEGIN
    SELECT DISTINCT v.CategTypeID, v.CategoryType
    FROM VwRevCatTypeLocComp v
    WHERE v.IsApproved = 1 AND v.IsApprovedForLocal = 1 AND v.IsDeleted = 0
      AND v.CategoryID = CategoryID AND v.MinID = MinID AND v.InstitutionCode = InstitutionCode
    ORDER BY v.CategoryType;
END
