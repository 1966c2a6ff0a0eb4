-- A change of an approved amount at one location (~/RevenueModify) waits in RevRateSetupEditTemp for approval
-- (~/ApproveRateModification); a newer change of the same amount replaces a waiting one. The page counts a
-- saved row (rows affected > 0) as success.
CREATE OR REPLACE PROCEDURE usp_InsertRevRateSetupEditTempTbl(
    IN RevCatTypeID INT, IN RevdespID INT, IN RevenueID INT, IN Amount DECIMAL(18,2), IN InstitutionCode INT,
    IN MinID INT, IN Createdby VARCHAR(100), IN CreatedID INT, IN LocationID INT,
    OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    DECLARE revLoc INT;
    SELECT MAX(rl.RevLocID) INTO revLoc FROM RevenueLocationSetupDetails rl
    WHERE rl.RevCatTypeID = RevCatTypeID AND rl.LocationID = LocationID AND rl.IsDeleted = 0;
    IF revLoc IS NULL THEN
        SET ErrID = 4;
        SET ErrMsg = 'The amount to change was not found';
    ELSE
        UPDATE RevRateSetupEditTemp t SET t.IsDeleted = 1
        WHERE t.RevLocID = revLoc AND t.IsApproved = 0 AND t.IsDeleted = 0;
        INSERT INTO RevRateSetupEditTemp (RevLocID, RevCatTypeID, RevdespID, RevenueID, LocationID, Amount, MinID,
            InstitutionCode, Createdby, CreatedID, DateCreated, IsApproved, ApprovalCount)
        SELECT rl.RevLocID, rl.RevCatTypeID, rl.RevdespID, rl.RevenueID, rl.LocationID, Amount, rl.MinID,
            rl.InstitutionCode, Createdby, CreatedID, NOW(), 0, 0
        FROM RevenueLocationSetupDetails rl WHERE rl.RevLocID = revLoc;
        SET ErrID = 1;
        SET ErrMsg = 'Rate modification sent for approval';
    END IF;
END
