-- Reverses an assessment whose reversal the board approved, with the lines in the request; they are to be pushed online
-- again, as deleted items (the board's reversal approvals call it).
CREATE OR REPLACE PROCEDURE ReverseRevisedAssessment(IN pAssReposID BIGINT, IN pApprovalID INT, IN pApprovalBy VARCHAR(100),
    IN pCreatedBy VARCHAR(100), IN pCreatedByID INT)
BEGIN
    UPDATE AssessRepository a
    SET a.IsReversed = 1, a.LastModifiedBy = pApprovalBy, a.DateLastmodified = NOW()
    WHERE a.AssReposID = pAssReposID;
    UPDATE PayerAssessDetails d
    SET d.IsReversed = 1, d.IsReversalPushedOnline = 0, d.LastModifiedBy = pApprovalBy, d.DateLastmodified = NOW()
    WHERE d.AssReposID = pAssReposID AND d.ReversalRequest = 1;
    INSERT INTO ApprovalDetails (RecordApproveID, ApprovalID, ApprovalBy, ApprovalStatus, RecordStatus, UserID, AgentID,
        AgentUTIN, AssReposID, AssReposRefNo, ReversalTypeID, ReversalType, MinID, InstitutionCode, CreatedBy, CreatedByID)
    SELECT a.AssReposID, pApprovalID, pApprovalBy, 1, 'Reversal approved by the board', pApprovalID, a.AgentID, a.AgentUTIN,
           a.AssReposID, a.AssReposRefNo, a.ReversalTypeID, a.ReversalType, a.MinID, a.InstitutionCode, pCreatedBy, pCreatedByID
    FROM AssessRepository a WHERE a.AssReposID = pAssReposID;
END
