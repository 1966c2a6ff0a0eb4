-- The agency disapproves a reversal request (PayerAssmtReversalApp): the assessment and its lines are live again, with
-- the reason, and the disapproval is recorded. ErrID 0: done; -1: refused.
CREATE OR REPLACE PROCEDURE usp_AssessPayerReversalFalseApproval(IN AssReposID BIGINT, IN CreatedByID INT, IN CreatedBy VARCHAR(100),
    IN ModuleID INT, IN RecordApproveID BIGINT, IN ApprovalID INT, IN ApprovalBy VARCHAR(100),
    IN ReversalDisapprovedComment VARCHAR(500), IN AssReposRefNo VARCHAR(50), IN MinID INT, IN AgentID BIGINT,
    OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    DECLARE vRef VARCHAR(50);
    DECLARE vInst INT;
    DECLARE vMin INT;
    SELECT a.AssReposRefNo, a.InstitutionCode, a.MinID INTO vRef, vInst, vMin FROM AssessRepository a
    WHERE a.AssReposID = AssReposID AND a.ReversalRequest = 1 AND a.HarmRequest = 0 AND a.IsReversed = 0;
    IF vInst IS NULL THEN
        SET ErrID = -1, ErrMsg = 'No reversal request of this assessment awaits the agency''s approval';
    ELSE
        CALL RestoreRevisedAssessment(AssReposID, ReversalDisapprovedComment, ApprovalBy);
        INSERT INTO ApprovalDetails (ModuleID, RecordApproveID, ApprovalID, ApprovalBy, ApprovalStatus, RecordStatus,
            DisapproveComment, UserID, AgentID, AssReposID, AssReposRefNo, MinID, InstitutionCode, CreatedBy, CreatedByID)
        VALUES (ModuleID, IFNULL(RecordApproveID, AssReposID), ApprovalID, ApprovalBy, 0, 'Reversal disapproved by the agency',
            ReversalDisapprovedComment, ApprovalID, AgentID, AssReposID, vRef, vMin, vInst, CreatedBy, CreatedByID);
        SET ErrID = 0, ErrMsg = 'Reversal disapproved; the assessment stands';
    END IF;
END
