-- Page methods PopulateCategory (RevCatTypeSetupServices.RevenueCatategory_Bind): the categories of a revenue head
-- that have an approved rate.
CREATE OR REPLACE PROCEDURE usp_BindCategoryName(IN MinID INT, IN InstitutionCode INT, IN RevenueID INT)
BEGIN
    SELECT DISTINCT v.CategoryID, v.CategoryName
    FROM VwRevCatTypeLocComp v
    WHERE v.RevenueID = RevenueID AND v.MinID = MinID
      AND (InstitutionCode IS NULL OR v.InstitutionCode = InstitutionCode)
      AND v.IsApproved = 1 AND v.IsApprovedForLocal = 1 AND v.IsDeleted = 0
    ORDER BY v.CategoryName;
END
