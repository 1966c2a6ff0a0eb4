-- VwCategoryVsSubCategory with the agency's and revenue head's names.
CREATE VIEW VwCategorySubCategoryNew AS
SELECT c.CategoryID, c.CategoryName, s.CategTypeID, s.CategoryGrpName,
       c.RevenueID, rn.RevenueName, rn.RevenueCode,
       c.MinID, m.MinName, c.InstitutionCode, c.IsDeleted
FROM RevenueCategorySetup c
LEFT JOIN RevenueCategrpDetails s ON s.CategoryID = c.CategoryID AND s.IsDeleted = 0
LEFT JOIN RevenueName rn ON rn.RevenueID = c.RevenueID
JOIN Ministry m ON m.MinID = c.MinID;
