-- Categories of a revenue head that have an approved rate in the agency (RevenueCatategory_Bind).
CREATE OR REPLACE PROCEDURE usp_BindCategoryName(IN MinID INT, IN InstitutionCode INT, IN RevenueID INT)
BEGIN
    SELECT DISTINCT v.CategoryID, v.CategoryName
    FROM VwRevCatTypeLocComp v
    WHERE v.IsApproved = 1 AND v.IsApprovedForLocal = 1 AND v.IsDeleted = 0
      AND v.RevenueID = RevenueID AND v.MinID = MinID AND v.InstitutionCode = InstitutionCode
    ORDER BY v.CategoryName;
END
