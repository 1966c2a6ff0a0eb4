-- Categories of each revenue head with their live sub-categories (a category without one appears once,
-- with a NULL sub-category). IsDeleted is the category's.
CREATE VIEW VwCategoryVsSubCategory AS
SELECT c.CategoryID, c.CategoryName, s.CategTypeID, s.CategoryGrpName,
       c.RevenueID, c.MinID, c.InstitutionCode, c.IsDeleted
FROM RevenueCategorySetup c
LEFT JOIN RevenueCategrpDetails s ON s.CategoryID = c.CategoryID AND s.IsDeleted = 0;
