-- Disapproves what a rate setup has awaiting approval (~/RevenueApp, ~/ApproveRateModification): a new setup
-- is set aside (deleted) with its amounts; otherwise its changed amounts are dropped, or else its new location
-- amounts are set aside. The disapproval goes into ApprovalDetails. ErrID 0 is success.
CREATE OR REPLACE PROCEDURE usp_RevDespSetupFalseApproval(
    IN RevdespID INT, IN ApprovalCount INT, IN CreatedByID INT, IN CreatedBy VARCHAR(100), IN ModuleID BIGINT,
    IN RecordApproveID BIGINT, IN ApprovalID INT, IN ApprovalBy VARCHAR(100),
    OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    DECLARE editRound INT DEFAULT 0;
    DECLARE editedRevLoc BIGINT DEFAULT 0;
    IF EXISTS (SELECT 1 FROM RevenueSetUpDescription rd
               WHERE rd.RevdespID = RevdespID AND rd.IsApproved = 0 AND rd.IsDeleted = 0) THEN
        UPDATE RevenueSetUpDescription rd
        SET rd.IsDeleted = 1, rd.LastModifiedBy = ApprovalBy, rd.LastModifiedDate = NOW()
        WHERE rd.RevdespID = RevdespID;
        UPDATE RevenueCatTypeSetupDetails rc SET rc.IsDeleted = 1 WHERE rc.RevdespID = RevdespID;
        UPDATE RevenueLocationSetupDetails rl
        SET rl.IsDeleted = 1, rl.LastModifiedBy = ApprovalBy, rl.DateLastmodified = NOW()
        WHERE rl.RevdespID = RevdespID AND rl.IsDeleted = 0;
        SET ErrID = 0;
        SET ErrMsg = 'Revenue setup disapproved successfully';
    ELSEIF EXISTS (SELECT 1 FROM RevRateSetupEditTemp t
                   WHERE t.RevdespID = RevdespID AND t.IsApproved = 0 AND t.IsDeleted = 0) THEN
        SET editRound = 1;
        SELECT MIN(t.RevLocID) INTO editedRevLoc FROM RevRateSetupEditTemp t
        WHERE t.RevdespID = RevdespID AND t.IsApproved = 0 AND t.IsDeleted = 0;
        UPDATE RevRateSetupEditTemp t SET t.IsDeleted = 1
        WHERE t.RevdespID = RevdespID AND t.IsApproved = 0 AND t.IsDeleted = 0;
        SET ErrID = 0;
        SET ErrMsg = 'Rate modification disapproved successfully';
    ELSEIF EXISTS (SELECT 1 FROM RevenueLocationSetupDetails rl
                   WHERE rl.RevdespID = RevdespID AND rl.IsApproved = 0 AND rl.IsDeleted = 0) THEN
        UPDATE RevenueLocationSetupDetails rl
        SET rl.IsDeleted = 1, rl.LastModifiedBy = ApprovalBy, rl.DateLastmodified = NOW()
        WHERE rl.RevdespID = RevdespID AND rl.IsApproved = 0 AND rl.IsDeleted = 0;
        SET ErrID = 0;
        SET ErrMsg = 'New location amounts disapproved successfully';
    ELSE
        SET ErrID = 5;
        SET ErrMsg = 'The revenue setup is not awaiting approval';
    END IF;
    IF ErrID = 0 THEN
        UPDATE ApprovalDetails ad SET ad.RecordStatus = 'Disapproved'
        WHERE ad.RevdespID = RevdespID AND (IFNULL(ad.RecordEditedRevLocID, 0) > 0) = (editRound = 1)
          AND ad.RecordStatus = 'Pending';
        INSERT INTO ApprovalDetails (ModuleID, RecordApproveID, ApprovalID, ApprovalBy, ApprovalStatus, ApprovalCount,
            RecordStatus, RevdespID, RecordEditedRevLocID, CreatedBy, CreatedByID, DateApproved)
        VALUES (ModuleID, RecordApproveID, ApprovalID, ApprovalBy, 0, 0,
            'Disapproved', RevdespID, editedRevLoc, CreatedBy, CreatedByID, NOW());
    END IF;
END
