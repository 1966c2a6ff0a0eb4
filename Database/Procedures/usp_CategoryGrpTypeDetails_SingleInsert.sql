-- Adds a category (without sub-categories) under a revenue head of an agency. ErrID 0 with the success
-- text in ErrMsg; -1 when the revenue head is not the agency's or the name is taken.
CREATE OR REPLACE PROCEDURE usp_CategoryGrpTypeDetails_SingleInsert(IN CategoryName VARCHAR(200), IN SecondRevenueID INT,
    IN MinID INT, IN Createdby VARCHAR(100), IN CreatedByID INT, IN InstitutionCode INT, IN SecondMinID INT,
    IN SecondCreatedby VARCHAR(100), IN SecondCreatedByID INT, OUT ErrMsg VARCHAR(1000), OUT ErrID INT)
proc: BEGIN
    IF NOT EXISTS (SELECT 1 FROM RevenueName rn WHERE rn.RevenueID = SecondRevenueID AND rn.MinID = MinID AND rn.IsDeleted = 0) THEN
        SET ErrID = -1, ErrMsg = 'Please select a revenue name';
        LEAVE proc;
    END IF;
    IF EXISTS (SELECT 1 FROM RevenueCategorySetup c WHERE c.RevenueID = SecondRevenueID AND c.MinID = MinID
               AND c.CategoryName = TRIM(CategoryName) AND c.IsDeleted = 0) THEN
        SET ErrID = -1, ErrMsg = CONCAT(TRIM(CategoryName), ' as category name already exist');
        LEAVE proc;
    END IF;
    INSERT INTO RevenueCategorySetup (CategoryName, RevenueID, MinID, InstitutionCode, Createdby, CreatedByID)
    VALUES (TRIM(CategoryName), SecondRevenueID, MinID, InstitutionCode, Createdby, CreatedByID);
    SET ErrID = 0, ErrMsg = 'Category saved successfully';
END
