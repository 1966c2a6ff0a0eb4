-- The agency approves a reversal request (PayerAssmtReversalApp): it goes on to the board (HarmRequest) for the final
-- approval, and the approval is recorded. ErrID 0: done; -1: refused.
CREATE OR REPLACE PROCEDURE usp_AssessPayerReversalTrueApprovalUpdate(IN CreatedByID INT, IN CreatedBy VARCHAR(100), IN ModuleID INT,
    IN RecordApproveID BIGINT, IN ApprovalID INT, IN ApprovalBy VARCHAR(100), IN AssReposRefNo VARCHAR(50), IN MinID INT,
    OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    DECLARE vRepos BIGINT;
    DECLARE vInst INT;
    DECLARE vAgent BIGINT;
    DECLARE vUtin VARCHAR(50);
    DECLARE vTypeID INT;
    DECLARE vType VARCHAR(100);
    SELECT a.AssReposID, a.InstitutionCode, a.AgentID, a.AgentUTIN, a.ReversalTypeID, a.ReversalType
    INTO vRepos, vInst, vAgent, vUtin, vTypeID, vType
    FROM AssessRepository a
    WHERE a.AssReposRefNo = AssReposRefNo AND a.MinID = MinID AND a.ReversalRequest = 1 AND a.HarmRequest = 0
      AND a.IsReversed = 0
    ORDER BY a.AssReposID DESC LIMIT 1;
    IF vRepos IS NULL THEN
        SET ErrID = -1, ErrMsg = 'No reversal request of this assessment awaits the agency''s approval';
    ELSE
        UPDATE AssessRepository a SET a.HarmRequest = 1, a.LastModifiedBy = ApprovalBy, a.DateLastmodified = NOW()
        WHERE a.AssReposID = vRepos;
        UPDATE PayerAssessDetails d SET d.HarmRequest = 1, d.LastModifiedBy = ApprovalBy, d.DateLastmodified = NOW()
        WHERE d.AssReposID = vRepos AND d.ReversalRequest = 1;
        INSERT INTO ApprovalDetails (ModuleID, RecordApproveID, ApprovalID, ApprovalBy, ApprovalStatus, RecordStatus, UserID,
            AgentID, AgentUTIN, AssReposID, AssReposRefNo, ReversalTypeID, ReversalType, MinID, InstitutionCode, CreatedBy, CreatedByID)
        VALUES (ModuleID, IFNULL(RecordApproveID, vRepos), ApprovalID, ApprovalBy, 1, 'Reversal approved by the agency', ApprovalID,
            vAgent, vUtin, vRepos, AssReposRefNo, vTypeID, vType, MinID, vInst, CreatedBy, CreatedByID);
        SET ErrID = 0, ErrMsg = 'Reversal approved; it awaits the board''s approval';
    END IF;
END
