-- One category of an agency's revenue head, for editing or for adding sub-categories to it.
CREATE OR REPLACE PROCEDURE usp_EditCategorySetup(IN InstitutionCode INT, IN MinID INT, IN CategoryID INT, IN RevenueID INT)
BEGIN
    SELECT c.CategoryID, c.CategoryName, c.RevenueID, rn.RevenueName, c.MinID
    FROM RevenueCategorySetup c
    JOIN RevenueName rn ON rn.RevenueID = c.RevenueID
    WHERE c.CategoryID = CategoryID AND c.RevenueID = RevenueID AND c.IsDeleted = 0
      AND c.InstitutionCode = InstitutionCode AND c.MinID = MinID;
END
