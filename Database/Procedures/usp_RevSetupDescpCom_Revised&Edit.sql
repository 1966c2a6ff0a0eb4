-- Adds locations to an existing rate setup (~/RevenueModify, new locations): one amount row per
-- [LocationID, Amount] of LocationAmtType_Temp (the table-valued parameter as JSON) under RevCatTypeID. The
-- new amounts wait for the setup's approvals (~/RevenueApp). ErrID 0 is success.
CREATE OR REPLACE PROCEDURE `usp_RevSetupDescpCom_Revised&Edit`(
    OUT ErrMsg VARCHAR(1000), OUT ErrID INT, IN Createdby VARCHAR(100), IN CreatedByID INT, IN RevenueID INT,
    IN InstitutionCode INT, IN RevdespID INT, IN MinID INT, IN RevCatTypeID INT, IN LocationAmtType_Temp LONGTEXT)
BEGIN
    IF NOT EXISTS (SELECT 1 FROM RevenueCatTypeSetupDetails rc
                   JOIN RevenueSetUpDescription rd ON rd.RevdespID = rc.RevdespID AND rd.IsDeleted = 0
                   WHERE rc.RevCatTypeID = RevCatTypeID AND rc.RevdespID = RevdespID AND rc.IsDeleted = 0) THEN
        SET ErrID = 4;
        SET ErrMsg = 'The revenue setup was not found';
    ELSEIF IFNULL(JSON_LENGTH(LocationAmtType_Temp), 0) = 0 THEN
        SET ErrID = 4;
        SET ErrMsg = 'There are no new locations';
    ELSE
        INSERT INTO RevenueLocationSetupDetails (RevdespID, RevCatTypeID, RevenueID, CategoryID, CategTypeID,
            LocationID, Amount, MinID, InstitutionCode, IsApproved, MaxApprovedCount, ApprovalCount, MaxAppConstant,
            Createdby, CreatedByID, DateCreated)
        SELECT rc.RevdespID, rc.RevCatTypeID, rc.RevenueID, rc.CategoryID, rc.CategTypeID,
            t.LocationID, t.Amount, rd.MinID, rd.InstitutionCode, 0, rd.MaxApprovedCount, 0, rd.MaxAppConstant,
            Createdby, CreatedByID, NOW()
        FROM RevenueCatTypeSetupDetails rc
        JOIN RevenueSetUpDescription rd ON rd.RevdespID = rc.RevdespID
        JOIN JSON_TABLE(LocationAmtType_Temp, '$[*]' COLUMNS (
            LocationID INT PATH '$[0]',
            Amount DECIMAL(18,2) PATH '$[1]')) t
        WHERE rc.RevCatTypeID = RevCatTypeID
          AND NOT EXISTS (SELECT 1 FROM RevenueLocationSetupDetails rl
                          WHERE rl.RevCatTypeID = rc.RevCatTypeID AND rl.LocationID = t.LocationID AND rl.IsDeleted = 0);
        SET ErrID = 0;
        SET ErrMsg = 'New location amounts saved successfully and are awaiting approval';
    END IF;
END
