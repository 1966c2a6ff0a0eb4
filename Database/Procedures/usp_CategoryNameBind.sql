CREATE OR REPLACE PROCEDURE usp_CategoryNameBind(IN MinID INT, IN InstitutionCode INT, IN CategoryID INT)
BEGIN
    -- Sub-categories of a category with an approved rate in the agency
    -- (RevCatTypeSetupServices.RevenueCatTypeSetupDetails_List).
    SELECT DISTINCT v.CategTypeID, v.CategoryType
    FROM VwRevCatTypeLocComp v
    WHERE v.MinID = MinID AND v.IsApproved = 1 AND v.IsApprovedForLocal = 1 AND v.IsDeleted = 0 AND v.CategoryID = CategoryID
    ORDER BY v.CategoryType;
END
