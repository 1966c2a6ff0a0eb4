-- Changes the amount at one location of a rate setup (~/RevenueModify, for a setup not approved yet;
-- approved amounts go through usp_InsertRevRateSetupEditTempTbl instead). The page counts a changed row (rows affected
-- > 0) as success.
CREATE OR REPLACE PROCEDURE usp_Updated3RevRateSetup(
    IN RevLocID INT, IN RevCatTypeID INT, IN RevenueID INT, IN Amount DECIMAL(18,2), IN InstitutionCode INT,
    IN MinID INT, IN Createdby VARCHAR(100), IN LocationID INT, OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    IF NOT EXISTS (SELECT 1 FROM RevenueLocationSetupDetails rl
                   WHERE (RevLocID IS NULL OR rl.RevLocID = RevLocID)
                     AND (RevCatTypeID IS NULL OR rl.RevCatTypeID = RevCatTypeID)
                     AND (LocationID IS NULL OR rl.LocationID = LocationID)
                     AND rl.RevenueID = RevenueID AND rl.IsDeleted = 0) THEN
        SET ErrID = 5;
        SET ErrMsg = 'The amount was not found';
    ELSE
        UPDATE RevenueLocationSetupDetails rl
        SET rl.Amount = IFNULL(Amount, rl.Amount), rl.LastModifiedBy = Createdby, rl.DateLastmodified = NOW()
        WHERE (RevLocID IS NULL OR rl.RevLocID = RevLocID)
          AND (RevCatTypeID IS NULL OR rl.RevCatTypeID = RevCatTypeID)
          AND (LocationID IS NULL OR rl.LocationID = LocationID)
          AND rl.RevenueID = RevenueID AND rl.IsDeleted = 0;
        SET ErrID = 2;
        SET ErrMsg = 'Amount updated successfully';
    END IF;
END
