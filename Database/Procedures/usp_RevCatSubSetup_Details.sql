-- The live categories of an agency, one row per category with its revenue head; CatID, when given, is the
-- revenue head (RevenueID) whose categories are wanted.
CREATE OR REPLACE PROCEDURE usp_RevCatSubSetup_Details(IN InstitutionCode INT, IN MinID INT, IN CatID INT)
BEGIN
    SELECT c.CategoryID, c.CategoryName, c.RevenueID, rn.RevenueName, rn.RevenueCode, c.MinID, m.MinName,
           (SELECT COUNT(*) FROM RevenueCategrpDetails s WHERE s.CategoryID = c.CategoryID AND s.IsDeleted = 0) AS SubCategoryCount,
           c.Createdby, c.DateCreated
    FROM RevenueCategorySetup c
    JOIN RevenueName rn ON rn.RevenueID = c.RevenueID
    JOIN Ministry m ON m.MinID = c.MinID
    WHERE c.IsDeleted = 0 AND c.InstitutionCode = InstitutionCode AND c.MinID = MinID
      AND (CatID IS NULL OR c.RevenueID = CatID)
    ORDER BY rn.RevenueName, c.CategoryName;
END
