CREATE OR REPLACE PROCEDURE usp_RevPayerModificationFalseApproval(IN MinID INT, IN AgentID BIGINT, IN RevdespID INT,
    IN CreatedByID INT, IN CreatedBy VARCHAR(100), IN RecordStatus VARCHAR(50), IN ModuleID INT,
    IN RecordApproveID BIGINT, IN ApprovalID INT, IN ApprovalBy VARCHAR(100), OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    -- Disapproves a payer's modification or deletion (PayerSetupModificationApp; RevdespID carries the listed
    -- row's RevLocID): a deletion request is withdrawn, a modification ends and the setup it would have
    -- replaced is live again. ErrID 0: done.
    DECLARE nFound INT;
    IF RecordStatus = 'New Entry For Deletion' THEN
        UPDATE RevenuePayerSetup rps
        SET rps.IsDeleted = 0, rps.Action = IF(rps.IsApproved = 1, 'Approved', 'New Entry'),
            rps.ApprovalCount = IF(rps.IsApproved = 1, rps.MaxApprovedCount, 0), rps.LastDateModified = NOW()
        WHERE rps.AgentID = AgentID AND rps.MinID = MinID AND rps.RevLocID = RevdespID
          AND rps.Action = 'New Entry For Deletion' AND rps.IsDeleted = 1;
        SET nFound = ROW_COUNT();
    ELSE
        UPDATE RevenuePayerSetup prev
        JOIN RevenuePayerSetup rps ON rps.PreviousRevPayerID = prev.RevPayerID
        SET prev.IsDeleted = 0, prev.Action = IF(prev.IsApproved = 1, 'Approved', 'New Entry'),
            prev.LastDateModified = NOW()
        WHERE rps.AgentID = AgentID AND rps.MinID = MinID AND rps.RevLocID = RevdespID
          AND rps.Action = 'New Entry For Modification' AND rps.IsDeleted = 0 AND rps.IsApproved = 0
          AND prev.Action = 'Modification Requested';
        UPDATE RevenuePayerSetup rps
        SET rps.IsDeleted = 1, rps.Action = 'Disapproved', rps.LastModifiedBy = ApprovalBy, rps.LastDateModified = NOW()
        WHERE rps.AgentID = AgentID AND rps.MinID = MinID AND rps.RevLocID = RevdespID
          AND rps.Action = 'New Entry For Modification' AND rps.IsDeleted = 0 AND rps.IsApproved = 0;
        SET nFound = ROW_COUNT();
    END IF;
    IF nFound = 0 THEN
        SET ErrID = -1, ErrMsg = 'No modification of this payer''s setup is awaiting approval.';
    ELSE
        INSERT INTO ApprovalDetails (ModuleID, RecordApproveID, ApprovalID, ApprovalBy, ApprovalStatus, RecordStatus,
            RevLocID, AgentID, MinID, CreatedBy, CreatedByID)
        VALUES (ModuleID, RecordApproveID, ApprovalID, ApprovalBy, 0, RecordStatus, RevdespID, AgentID, MinID,
            CreatedBy, CreatedByID);
        SET ErrID = 0, ErrMsg = IF(RecordStatus = 'New Entry For Deletion', 'Payer setup deletion disapproved.',
            'Payer setup modification disapproved.');
    END IF;
END
