-- One sub-category of an agency (CatID = its CategTypeID) with its category and revenue head, for editing.
CREATE OR REPLACE PROCEDURE usp_RevCatSubSetup_DetailsForModify(IN InstitutionCode INT, IN MinID INT, IN CatID INT)
BEGIN
    SELECT s.CategTypeID, s.CategoryGrpName, c.CategoryID, c.CategoryName, c.RevenueID, c.MinID
    FROM RevenueCategrpDetails s
    JOIN RevenueCategorySetup c ON c.CategoryID = s.CategoryID
    WHERE s.CategTypeID = CatID AND s.IsDeleted = 0 AND c.IsDeleted = 0
      AND c.InstitutionCode = InstitutionCode AND c.MinID = MinID;
END
