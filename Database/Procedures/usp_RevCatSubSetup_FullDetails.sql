-- The live sub-categories of one category (CatID = CategoryID). The agency given must own the category,
-- unless it is the harmonized agency (the board), which sees every agency's categories.
CREATE OR REPLACE PROCEDURE usp_RevCatSubSetup_FullDetails(IN CatID INT, IN InstitutionCode INT, IN MinID INT)
BEGIN
    SELECT s.CategTypeID, s.CategoryGrpName, c.CategoryID, c.CategoryName, c.RevenueID, c.MinID
    FROM RevenueCategrpDetails s
    JOIN RevenueCategorySetup c ON c.CategoryID = s.CategoryID
    WHERE s.CategoryID = CatID AND s.IsDeleted = 0 AND c.IsDeleted = 0 AND c.InstitutionCode = InstitutionCode
      AND (c.MinID = MinID OR EXISTS (SELECT 1 FROM Ministry h WHERE h.MinID = MinID AND h.HarmonizedStatus = 1))
    ORDER BY s.CategoryGrpName;
END
