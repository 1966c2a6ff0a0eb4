CREATE OR REPLACE PROCEDURE usp_RevPayerTrueApproval(IN MinID INT, IN AgentID BIGINT, IN CreatedByID INT,
    IN CreatedBy VARCHAR(100), IN ModuleID INT, IN RecordApproveID BIGINT, IN ApprovalID INT, IN ApprovalBy VARCHAR(100),
    IN RecordStatus VARCHAR(50), OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    -- Approves a payer's new setups in the agency (PayerAppSetUp): one more approval each; those that reach
    -- their MaxApprovedCount are approved. ErrID 0: done.
    DECLARE pending INT;
    DECLARE approved INT;
    SELECT COUNT(*) INTO pending FROM RevenuePayerSetup rps
    WHERE rps.AgentID = AgentID AND rps.MinID = MinID AND rps.IsDeleted = 0 AND rps.IsApproved = 0
      AND IFNULL(rps.Action, 'New Entry') = 'New Entry';
    IF pending = 0 THEN
        SET ErrID = -1, ErrMsg = 'No setup of this payer is awaiting approval.';
    ELSE
        UPDATE RevenuePayerSetup rps
        SET rps.IsApproved = (rps.ApprovalCount + 1 >= rps.MaxApprovedCount),
            rps.Action = IF(rps.ApprovalCount + 1 >= rps.MaxApprovedCount, 'Approved', 'New Entry'),
            rps.ApprovalCount = rps.ApprovalCount + 1,
            rps.LastModifiedBy = ApprovalBy, rps.LastDateModified = NOW()
        WHERE rps.AgentID = AgentID AND rps.MinID = MinID AND rps.IsDeleted = 0 AND rps.IsApproved = 0
          AND IFNULL(rps.Action, 'New Entry') = 'New Entry';
        INSERT INTO ApprovalDetails (ModuleID, RecordApproveID, ApprovalID, ApprovalBy, ApprovalStatus, RecordStatus,
            AgentID, MinID, CreatedBy, CreatedByID)
        VALUES (ModuleID, RecordApproveID, ApprovalID, ApprovalBy, 1, IFNULL(RecordStatus, 'New Entry'),
            AgentID, MinID, CreatedBy, CreatedByID);
        SELECT COUNT(*) INTO approved FROM RevenuePayerSetup rps
        WHERE rps.AgentID = AgentID AND rps.MinID = MinID AND rps.IsDeleted = 0 AND rps.IsApproved = 0
          AND IFNULL(rps.Action, 'New Entry') = 'New Entry';
        IF approved = 0 THEN
            SET ErrID = 0, ErrMsg = 'Payer setup approved successfully.';
        ELSE
            SET ErrID = 0, ErrMsg = 'Approval recorded; the payer setup awaits a further approval.';
        END IF;
    END IF;
END
