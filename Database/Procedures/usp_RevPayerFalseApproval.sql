CREATE OR REPLACE PROCEDURE usp_RevPayerFalseApproval(IN AgentID BIGINT, IN MinID INT, IN DisapproveComment VARCHAR(500),
    IN CreatedByID INT, IN CreatedBy VARCHAR(100), IN RecordStatus VARCHAR(50), IN ModuleID INT, IN RecordApproveID BIGINT,
    IN ApprovalID INT, IN ApprovalBy VARCHAR(100), OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    -- Disapproves a payer's new setups in the agency (PayerAppSetUp); they end, with the reason, and are listed
    -- by uspDisapprovedRevenuePayerSetup. ErrID 0: done.
    UPDATE RevenuePayerSetup rps
    SET rps.IsDeleted = 1, rps.IsApproved = 0, rps.Action = 'Disapproved', rps.DisapproveComment = DisapproveComment,
        rps.LastModifiedBy = ApprovalBy, rps.LastDateModified = NOW()
    WHERE rps.AgentID = AgentID AND rps.MinID = MinID AND rps.IsDeleted = 0 AND rps.IsApproved = 0
      AND IFNULL(rps.Action, 'New Entry') = 'New Entry';
    IF ROW_COUNT() = 0 THEN
        SET ErrID = -1, ErrMsg = 'No setup of this payer is awaiting approval.';
    ELSE
        INSERT INTO ApprovalDetails (ModuleID, RecordApproveID, ApprovalID, ApprovalBy, ApprovalStatus, RecordStatus,
            DisapproveComment, Comments, AgentID, MinID, CreatedBy, CreatedByID)
        VALUES (ModuleID, RecordApproveID, ApprovalID, ApprovalBy, 0, IFNULL(RecordStatus, 'New Entry'),
            DisapproveComment, DisapproveComment, AgentID, MinID, CreatedBy, CreatedByID);
        SET ErrID = 0, ErrMsg = 'Payer setup disapproved.';
    END IF;
END
