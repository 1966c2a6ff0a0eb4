CREATE OR REPLACE PROCEDURE usp_RevPayerModificationTrueApproval(IN MinID INT, IN AgentID BIGINT, IN RevdespID INT,
    IN CreatedByID INT, IN CreatedBy VARCHAR(100), IN RecordStatus VARCHAR(50), IN ModuleID INT,
    IN RecordApproveID BIGINT, IN ApprovalID INT, IN ApprovalBy VARCHAR(100), OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    -- Approves a payer's modification or deletion (PayerSetupModificationApp). RevdespID carries the rate
    -- amount (RevLocID) of the listed row, RecordStatus its Action. Once the approvals are complete a modification
    -- replaces the setup it modifies, and a deletion ends the setup. ErrID 0: done.
    DECLARE nFound INT;
    DECLARE nOpen INT;
    IF RecordStatus = 'New Entry For Deletion' THEN
        UPDATE RevenuePayerSetup rps
        SET rps.IsApproved = IF(rps.ApprovalCount + 1 >= rps.MaxApprovedCount, 0, rps.IsApproved),
            rps.Action = IF(rps.ApprovalCount + 1 >= rps.MaxApprovedCount, 'Deleted', rps.Action),
            rps.ApprovalCount = rps.ApprovalCount + 1, rps.LastDateModified = NOW()
        WHERE rps.AgentID = AgentID AND rps.MinID = MinID AND rps.RevLocID = RevdespID
          AND rps.Action = 'New Entry For Deletion' AND rps.IsDeleted = 1;
        SET nFound = ROW_COUNT();
        SELECT COUNT(*) INTO nOpen FROM RevenuePayerSetup rps
        WHERE rps.AgentID = AgentID AND rps.MinID = MinID AND rps.RevLocID = RevdespID
          AND rps.Action = 'New Entry For Deletion' AND rps.IsDeleted = 1;
    ELSE
        UPDATE RevenuePayerSetup rps
        SET rps.IsApproved = (rps.ApprovalCount + 1 >= rps.MaxApprovedCount),
            rps.Action = IF(rps.ApprovalCount + 1 >= rps.MaxApprovedCount, 'Approved', rps.Action),
            rps.ApprovalCount = rps.ApprovalCount + 1,
            rps.LastModifiedBy = ApprovalBy, rps.LastDateModified = NOW()
        WHERE rps.AgentID = AgentID AND rps.MinID = MinID AND rps.RevLocID = RevdespID
          AND rps.Action = 'New Entry For Modification' AND rps.IsDeleted = 0 AND rps.IsApproved = 0;
        SET nFound = ROW_COUNT();
        -- The setups now replaced end.
        UPDATE RevenuePayerSetup prev
        JOIN RevenuePayerSetup rps ON rps.PreviousRevPayerID = prev.RevPayerID
        SET prev.IsApproved = 0, prev.Action = 'Modified', prev.LastDateModified = NOW()
        WHERE rps.AgentID = AgentID AND rps.MinID = MinID AND rps.RevLocID = RevdespID
          AND rps.Action = 'Approved' AND rps.IsApproved = 1 AND prev.Action = 'Modification Requested';
        SELECT COUNT(*) INTO nOpen FROM RevenuePayerSetup rps
        WHERE rps.AgentID = AgentID AND rps.MinID = MinID AND rps.RevLocID = RevdespID
          AND rps.Action = 'New Entry For Modification' AND rps.IsDeleted = 0 AND rps.IsApproved = 0;
    END IF;
    IF nFound = 0 THEN
        SET ErrID = -1, ErrMsg = 'No modification of this payer''s setup is awaiting approval.';
    ELSE
        INSERT INTO ApprovalDetails (ModuleID, RecordApproveID, ApprovalID, ApprovalBy, ApprovalStatus, RecordStatus,
            RevLocID, AgentID, MinID, CreatedBy, CreatedByID)
        VALUES (ModuleID, RecordApproveID, ApprovalID, ApprovalBy, 1, RecordStatus, RevdespID, AgentID, MinID,
            CreatedBy, CreatedByID);
        SET ErrID = 0, ErrMsg = IF(nOpen = 0, IF(RecordStatus = 'New Entry For Deletion',
            'Payer setup deletion approved successfully.', 'Payer setup modification approved successfully.'),
            'Approval recorded; the request awaits a further approval.');
    END IF;
END
