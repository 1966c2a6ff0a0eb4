-- After a category (or one of its sub-categories) is renamed: the approved live assessment lines of that category take
-- the new names and are marked to be pushed online again (ServiceScheduler.PushApproveAssessment). ErrID 1: done.
CREATE OR REPLACE PROCEDURE ResetApprdPayerAsstForPush(IN InstitutionCode INT, IN CategoryID INT, IN CategTypeID INT,
    OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    UPDATE PayerAssessDetails d
    LEFT JOIN RevenueCategorySetup c ON c.CategoryID = d.CategoryID
    LEFT JOIN RevenueCategrpDetails s ON s.CategTypeID = d.CategTypeID
    SET d.CategoryName = IFNULL(c.CategoryName, d.CategoryName), d.CategoryType = IFNULL(s.CategoryGrpName, d.CategoryType),
        d.IsPushedOnline = 0
    WHERE d.InstitutionCode = InstitutionCode AND d.CategoryID = CategoryID
      AND (CategTypeID IS NULL OR d.CategTypeID = CategTypeID)
      AND d.IsApproved = 1 AND d.IsDeleted = 0;
    SET ErrID = 1, ErrMsg = CONCAT(ROW_COUNT(), ' approved assessment line(s) set to be pushed again');
END
