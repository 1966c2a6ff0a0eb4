-- One approval of a rate setup (~/RevenueApp) or of its changed amounts (~/ApproveRateModification). RevenueID
-- carries the setup's RevdespID (DaApprovalDetail.RevDespSetupApprovalDetails sends it so). With
-- RecordEditedRevLocId (the list's RevLocID) > 0 and changed amounts waiting, the approval counts for those:
-- once the count reaches the setup's MaxApprovedCount the new amounts replace the old. Otherwise it counts
-- for the setup and its amounts awaiting approval, which are approved once the count is reached. The approval
-- goes into ApprovalDetails ('Pending' while more are needed). ErrID 0 is success.
CREATE OR REPLACE PROCEDURE usp_RevDespSetupTrueApproval(
    IN RevenueID INT, IN ApprovalCount INT, IN CreatedByID INT, IN CreatedBy VARCHAR(100), IN ModuleID BIGINT,
    IN RecordApproveID BIGINT, IN ApprovalID INT, IN RecordEditedRevLocId BIGINT, IN ApprovalBy VARCHAR(100),
    OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    DECLARE newCount INT;
    DECLARE maxCount INT;
    DECLARE editRound INT DEFAULT 0;
    SELECT GREATEST(rd.MaxApprovedCount, 1) INTO maxCount
    FROM RevenueSetUpDescription rd WHERE rd.RevdespID = RevenueID AND rd.IsDeleted = 0;
    IF IFNULL(RecordEditedRevLocId, 0) > 0 AND EXISTS (SELECT 1 FROM RevRateSetupEditTemp t
            WHERE t.RevdespID = RevenueID AND t.IsApproved = 0 AND t.IsDeleted = 0) THEN
        SET editRound = 1;
    END IF;

    IF maxCount IS NULL THEN
        SET ErrID = 5;
        SET ErrMsg = 'The revenue setup was not found';
    ELSEIF EXISTS (SELECT 1 FROM ApprovalDetails ad
                   WHERE ad.RevdespID = RevenueID AND (IFNULL(ad.RecordEditedRevLocID, 0) > 0) = (editRound = 1)
                     AND ad.ApprovalID = ApprovalID AND ad.RecordStatus = 'Pending' AND ad.IsDeleted = 0) THEN
        SET ErrID = -1;
        SET ErrMsg = 'You have already approved this record';
    ELSEIF editRound = 1 THEN
        SELECT MAX(t.ApprovalCount) + 1 INTO newCount FROM RevRateSetupEditTemp t
        WHERE t.RevdespID = RevenueID AND t.IsApproved = 0 AND t.IsDeleted = 0;
        IF newCount >= maxCount THEN
            UPDATE RevenueLocationSetupDetails rl
            JOIN RevRateSetupEditTemp t ON t.RevLocID = rl.RevLocID
            SET rl.Amount = t.Amount, rl.LastModifiedBy = ApprovalBy, rl.DateLastmodified = NOW()
            WHERE t.RevdespID = RevenueID AND t.IsApproved = 0 AND t.IsDeleted = 0;
        END IF;
        UPDATE RevRateSetupEditTemp t SET t.ApprovalCount = newCount, t.IsApproved = (newCount >= maxCount)
        WHERE t.RevdespID = RevenueID AND t.IsApproved = 0 AND t.IsDeleted = 0;
        INSERT INTO ApprovalDetails (ModuleID, RecordApproveID, ApprovalID, ApprovalBy, ApprovalStatus, ApprovalCount,
            RecordStatus, RevdespID, RecordEditedRevLocID, CreatedBy, CreatedByID, DateApproved)
        VALUES (ModuleID, RecordApproveID, ApprovalID, ApprovalBy, 1, newCount,
            IF(newCount >= maxCount, 'Approved', 'Pending'), RevenueID, RecordEditedRevLocId, CreatedBy, CreatedByID, NOW());
        SET ErrID = 0;
        IF newCount >= maxCount THEN
            UPDATE ApprovalDetails ad SET ad.RecordStatus = 'Approved'
            WHERE ad.RevdespID = RevenueID AND ad.RecordEditedRevLocID > 0 AND ad.RecordStatus = 'Pending';
            SET ErrMsg = 'Rate modification approved successfully';
        ELSE
            SET ErrMsg = CONCAT('Approval recorded: ', newCount, ' of ', maxCount, ' approvals');
        END IF;
    ELSEIF NOT EXISTS (SELECT 1 FROM RevenueSetUpDescription rd WHERE rd.RevdespID = RevenueID AND rd.IsApproved = 0)
       AND NOT EXISTS (SELECT 1 FROM RevenueLocationSetupDetails rl
                       WHERE rl.RevdespID = RevenueID AND rl.IsApproved = 0 AND rl.IsDeleted = 0) THEN
        SET ErrID = 5;
        SET ErrMsg = 'The revenue setup is not awaiting approval';
    ELSE
        SELECT GREATEST(IF(rd.IsApproved = 0, rd.ApprovalCount, 0),
                        IFNULL((SELECT MAX(rl.ApprovalCount) FROM RevenueLocationSetupDetails rl
                                WHERE rl.RevdespID = rd.RevdespID AND rl.IsApproved = 0 AND rl.IsDeleted = 0), 0)) + 1
        INTO newCount
        FROM RevenueSetUpDescription rd WHERE rd.RevdespID = RevenueID;
        UPDATE RevenueSetUpDescription rd SET rd.ApprovalCount = newCount, rd.IsApproved = (newCount >= maxCount)
        WHERE rd.RevdespID = RevenueID AND rd.IsApproved = 0;
        UPDATE RevenueLocationSetupDetails rl SET rl.ApprovalCount = newCount, rl.IsApproved = (newCount >= maxCount)
        WHERE rl.RevdespID = RevenueID AND rl.IsApproved = 0 AND rl.IsDeleted = 0;
        INSERT INTO ApprovalDetails (ModuleID, RecordApproveID, ApprovalID, ApprovalBy, ApprovalStatus, ApprovalCount,
            RecordStatus, RevdespID, RecordEditedRevLocID, CreatedBy, CreatedByID, DateApproved)
        VALUES (ModuleID, RecordApproveID, ApprovalID, ApprovalBy, 1, newCount,
            IF(newCount >= maxCount, 'Approved', 'Pending'), RevenueID, 0, CreatedBy, CreatedByID, NOW());
        SET ErrID = 0;
        IF newCount >= maxCount THEN
            UPDATE ApprovalDetails ad SET ad.RecordStatus = 'Approved'
            WHERE ad.RevdespID = RevenueID AND IFNULL(ad.RecordEditedRevLocID, 0) = 0 AND ad.RecordStatus = 'Pending';
            SET ErrMsg = 'Revenue setup approved successfully';
        ELSE
            SET ErrMsg = CONCAT('Approval recorded: ', newCount, ' of ', maxCount, ' approvals');
        END IF;
    END IF;
END
