-- The board disapproves a reversal (PayerAssmtReversalHarmApp): the assessment and its lines are live again, with the
-- reason, and the disapproval is recorded. ErrID 0: done; -1: refused.
CREATE OR REPLACE PROCEDURE usp_AssessPayerReversalFalseHarmApproval(IN AssReposID BIGINT, IN CreatedByID INT, IN CreatedBy VARCHAR(100),
    IN RecordApproveID BIGINT, IN ApprovalID INT, IN ApprovalBy VARCHAR(100), IN ReversalDisapprovedComment VARCHAR(500),
    IN InstitutionCode INT, IN AgentID BIGINT, OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    DECLARE vRef VARCHAR(50);
    DECLARE vMin INT;
    SELECT a.AssReposRefNo, a.MinID INTO vRef, vMin FROM AssessRepository a
    WHERE a.AssReposID = AssReposID AND a.InstitutionCode = InstitutionCode AND a.ReversalRequest = 1 AND a.HarmRequest = 1
      AND a.IsReversed = 0;
    IF vRef IS NULL THEN
        SET ErrID = -1, ErrMsg = 'No reversal of this assessment awaits the board''s approval';
    ELSE
        CALL RestoreRevisedAssessment(AssReposID, ReversalDisapprovedComment, ApprovalBy);
        INSERT INTO ApprovalDetails (RecordApproveID, ApprovalID, ApprovalBy, ApprovalStatus, RecordStatus, DisapproveComment,
            UserID, AgentID, AssReposID, AssReposRefNo, MinID, InstitutionCode, CreatedBy, CreatedByID)
        VALUES (IFNULL(RecordApproveID, AssReposID), ApprovalID, ApprovalBy, 0, 'Reversal disapproved by the board',
            ReversalDisapprovedComment, ApprovalID, AgentID, AssReposID, vRef, vMin, InstitutionCode, CreatedBy, CreatedByID);
        SET ErrID = 0, ErrMsg = 'Reversal disapproved; the assessment stands';
    END IF;
END
