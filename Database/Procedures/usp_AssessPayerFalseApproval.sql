-- Disapproves an assessment awaiting approval: it and its lines are taken out (IsDeleted) with the reason, so the
-- payer can be assessed again, and the disapproval is recorded. ErrID 0: done; -1: refused.
CREATE OR REPLACE PROCEDURE usp_AssessPayerFalseApproval(IN AssReposID BIGINT, IN MinID INT, IN CreatedByID INT,
    IN CreatedBy VARCHAR(100), IN ModuleID INT, IN RecordApproveID BIGINT, IN ApprovalID INT, IN ApprovalBy VARCHAR(100),
    IN DisapproveComment VARCHAR(500), OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    DECLARE vRef VARCHAR(50);
    DECLARE vInst INT;
    SELECT a.AssReposRefNo, a.InstitutionCode INTO vRef, vInst FROM AssessRepository a
    WHERE a.AssReposID = AssReposID AND a.IsApproved = 0 AND a.IsDeleted = 0;
    IF vInst IS NULL THEN
        SET ErrID = -1, ErrMsg = 'Assessment not found or no longer awaiting approval';
    ELSE
        UPDATE AssessRepository a
        SET a.IsDeleted = 1, a.DisapproveComment = DisapproveComment, a.DeletedBy = ApprovalBy, a.DateDeleted = NOW()
        WHERE a.AssReposID = AssReposID;
        UPDATE PayerAssessDetails d
        SET d.IsDeleted = 1, d.DisapproveComment = DisapproveComment, d.DeletedBy = ApprovalBy, d.DateDeleted = NOW()
        WHERE d.AssReposID = AssReposID AND d.IsDeleted = 0;
        INSERT INTO ApprovalDetails (ModuleID, RecordApproveID, ApprovalID, ApprovalBy, ApprovalStatus, RecordStatus,
            DisapproveComment, UserID, AssReposID, AssReposRefNo, MinID, InstitutionCode, CreatedBy, CreatedByID)
        VALUES (ModuleID, IFNULL(RecordApproveID, AssReposID), ApprovalID, ApprovalBy, 0, 'Disapproved', DisapproveComment,
            ApprovalID, AssReposID, vRef, MinID, vInst, CreatedBy, CreatedByID);
        SET ErrID = 0, ErrMsg = 'Assessment disapproved successfully';
    END IF;
END
