-- The live categories of every agency of the state, one row per category with its revenue head and agency.
CREATE OR REPLACE PROCEDURE usp_RevHarmCatSubSetup_Details(IN InstitutionCode INT)
BEGIN
    SELECT c.CategoryID, c.CategoryName, c.RevenueID, rn.RevenueName, rn.RevenueCode, c.MinID, m.MinName,
           (SELECT COUNT(*) FROM RevenueCategrpDetails s WHERE s.CategoryID = c.CategoryID AND s.IsDeleted = 0) AS SubCategoryCount,
           c.Createdby, c.DateCreated
    FROM RevenueCategorySetup c
    JOIN RevenueName rn ON rn.RevenueID = c.RevenueID
    JOIN Ministry m ON m.MinID = c.MinID
    WHERE c.IsDeleted = 0 AND c.InstitutionCode = InstitutionCode
    ORDER BY m.MinName, rn.RevenueName, c.CategoryName;
END
