CREATE OR REPLACE PROCEDURE usp_BindCategoryName(IN MinID INT, IN InstitutionCode INT, IN RevenueID INT)
BEGIN
    -- Categories of a revenue head with an approved rate in the agency (RevCatTypeSetupServices.RevenueCatategory_Bind).
    SELECT DISTINCT v.CategoryID, v.CategoryName
    FROM VwRevCatTypeLocComp v
    WHERE v.MinID = MinID AND v.IsApproved = 1 AND v.IsApprovedForLocal = 1 AND v.IsDeleted = 0 AND v.RevenueID = RevenueID
    ORDER BY v.CategoryName;
END
