-- Renames a sub-category (SubCatID = CategTypeID) of an agency's category (CatID) and carries the new name
-- into the rate setups, payer setups and assessment lines that copy it. Nothing changes when the name is
-- empty or another sub-category of the category has it. The sub-category's own update comes last: its row
-- count is what the page reads.
CREATE OR REPLACE PROCEDURE usp_UpdatedCategorySub(IN MinID INT, IN Createdby VARCHAR(100), IN CreatedByID INT,
    IN ModifiedBy VARCHAR(100), IN DateModified DATETIME, IN CatID INT, IN SubCatName VARCHAR(200), IN SubCatID INT,
    IN RevenueID INT, IN CategoryName VARCHAR(200), IN InstitutionCode INT)
proc: BEGIN
    IF TRIM(IFNULL(SubCatName, '')) = ''
       OR EXISTS (SELECT 1 FROM RevenueCategrpDetails s WHERE s.CategoryID = CatID AND s.CategTypeID <> SubCatID
                  AND s.CategoryGrpName = TRIM(SubCatName) AND s.IsDeleted = 0) THEN
        DO 0;
        LEAVE proc;
    END IF;
    UPDATE RevenueCatTypeSetupDetails rc SET rc.CategoryType = TRIM(SubCatName)
    WHERE rc.CategTypeID = SubCatID AND rc.MinID = MinID;
    UPDATE RevenuePayerSetup p SET p.CategoryType = TRIM(SubCatName)
    WHERE p.CategTypeID = SubCatID AND p.MinID = MinID;
    UPDATE PayerAssessDetails d SET d.CategoryType = TRIM(SubCatName)
    WHERE d.CategTypeID = SubCatID AND d.MinID = MinID;
    UPDATE RevenueCategrpDetails s
    SET s.CategoryGrpName = TRIM(SubCatName), s.ModifiedBy = ModifiedBy, s.DateModified = IFNULL(DateModified, NOW())
    WHERE s.CategTypeID = SubCatID AND s.CategoryID = CatID AND s.MinID = MinID
      AND s.InstitutionCode = InstitutionCode AND s.IsDeleted = 0;
END
