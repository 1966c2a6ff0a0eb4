-- The board approves a reversal of all previous assessments (PayerAssmtReversalHarmApp, request type 1): every
-- assessment of the payer by the agency whose reversal of that type awaits the board is reversed with its lines, to
-- be pushed online as deleted, and each approval is recorded. ErrID 0: done; -1: refused.
CREATE OR REPLACE PROCEDURE usp_AssessPayerReversalHarmTrueApprovalExtention(IN CreatedByID INT, IN CreatedBy VARCHAR(100),
    IN RecordApproveID BIGINT, IN ApprovalID INT, IN ApprovalBy VARCHAR(100), IN ReversalType VARCHAR(100),
    IN AssReposRefNo VARCHAR(50), IN InstitutionCode INT, IN MinID INT, IN AgentID BIGINT, IN AgentUtin VARCHAR(50),
    OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    DECLARE vDone INT DEFAULT 0;
    DECLARE vRepos BIGINT;
    DECLARE vAgent BIGINT;
    DECLARE vMin INT;
    DECLARE vTypeID INT;
    DECLARE cur CURSOR FOR SELECT a.AssReposID FROM AssessRepository a
        WHERE a.AgentID = vAgent AND a.MinID = vMin AND a.ReversalTypeID <=> vTypeID AND a.ReversalRequest = 1
          AND a.HarmRequest = 1 AND a.IsReversed = 0;
    DECLARE CONTINUE HANDLER FOR NOT FOUND SET vDone = 1;
    SELECT a.AgentID, a.MinID, a.ReversalTypeID INTO vAgent, vMin, vTypeID FROM AssessRepository a
    WHERE a.AssReposRefNo = AssReposRefNo AND a.InstitutionCode = InstitutionCode AND a.ReversalRequest = 1
      AND a.HarmRequest = 1 AND a.IsReversed = 0
    ORDER BY a.AssReposID DESC LIMIT 1;
    IF vAgent IS NULL THEN
        SET ErrID = -1, ErrMsg = 'No reversal of this assessment awaits the board''s approval';
    ELSE
        SET vDone = 0;
        OPEN cur;
        reverse_loop: LOOP
            FETCH cur INTO vRepos;
            IF vDone = 1 THEN LEAVE reverse_loop; END IF;
            CALL ReverseRevisedAssessment(vRepos, ApprovalID, ApprovalBy, CreatedBy, CreatedByID);
        END LOOP;
        CLOSE cur;
        SET ErrID = 0, ErrMsg = 'Reversal approved; the payer''s previous assessments are reversed';
    END IF;
END
