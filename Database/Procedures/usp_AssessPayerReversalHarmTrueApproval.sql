-- The board approves the reversal of the selected assessment (PayerAssmtReversalHarmApp, request type 2): it and its
-- lines are reversed, to be pushed online as deleted, and the approval is recorded. ErrID 0: done; -1: refused.
CREATE OR REPLACE PROCEDURE usp_AssessPayerReversalHarmTrueApproval(IN AssReposID BIGINT, IN CreatedByID INT, IN CreatedBy VARCHAR(100),
    IN RecordApproveID BIGINT, IN ApprovalID INT, IN ApprovalBy VARCHAR(100), IN ReversalType VARCHAR(100),
    IN AssReposRefNo VARCHAR(50), IN InstitutionCode INT, IN MinID INT, IN AgentID BIGINT, IN AgentUtin VARCHAR(50),
    OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    IF NOT EXISTS (SELECT 1 FROM AssessRepository a WHERE a.AssReposID = AssReposID AND a.ReversalRequest = 1
                   AND a.HarmRequest = 1 AND a.IsReversed = 0) THEN
        SET ErrID = -1, ErrMsg = 'No reversal of this assessment awaits the board''s approval';
    ELSE
        CALL ReverseRevisedAssessment(AssReposID, ApprovalID, ApprovalBy, CreatedBy, CreatedByID);
        SET ErrID = 0, ErrMsg = 'Reversal approved; the assessment is reversed';
    END IF;
END
