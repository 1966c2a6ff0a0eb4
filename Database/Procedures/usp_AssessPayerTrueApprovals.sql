-- Approves an assessment: records the approval step, and once the approvals reach the institution's
-- MaxApprovalCount for ASSESSMENT the assessment and its lines are approved. ErrID 0: done; -1: refused.
CREATE OR REPLACE PROCEDURE usp_AssessPayerTrueApprovals(IN AssReposID BIGINT, IN AssReposRefNo VARCHAR(50), IN TaxYearID BIGINT,
    IN AssessmentYear INT, IN ApprovalBy VARCHAR(100), IN ItemStatus TINYINT(1), IN UserLevelID INT, IN ApprovalID INT,
    IN CreatedByID INT, IN MinID INT, OUT ErrMsg VARCHAR(500), OUT ReturnValue VARCHAR(50), OUT ErrID INT)
BEGIN
    DECLARE vInst INT;
    DECLARE vApproved TINYINT(1);
    DECLARE vCount INT;
    DECLARE vMax INT;
    SELECT a.InstitutionCode, a.IsApproved, a.ApprovalCount INTO vInst, vApproved, vCount
    FROM AssessRepository a WHERE a.AssReposID = AssReposID AND a.IsDeleted = 0;
    IF vInst IS NULL THEN
        SET ErrID = -1, ErrMsg = 'Assessment not found or no longer awaiting approval';
    ELSEIF vApproved = 1 THEN
        SET ErrID = -1, ErrMsg = 'Assessment already approved';
    ELSEIF EXISTS (SELECT 1 FROM AssessmentApprovalDetails ad WHERE ad.AssReposID = AssReposID AND ad.ApprovalID = ApprovalID) THEN
        SET ErrID = -1, ErrMsg = 'You have already approved this assessment';
    ELSE
        SELECT IFNULL(MAX(m.AppApprovalCount), 1) INTO vMax FROM MaxApprovalCount m
        WHERE m.InstitutionCode = vInst AND m.AppApprovalCode = 'ASSESSMENT';
        SET vCount = vCount + 1;
        INSERT INTO AssessmentApprovalDetails (AssReposID, AssReposRefNo, TaxYearID, AssessmentYear, MinID, UserID, UserLevelID,
            ApprovalID, ApprovalBy, ItemStatus, CreatedByID)
        VALUES (AssReposID, AssReposRefNo, TaxYearID, AssessmentYear, MinID, ApprovalID, UserLevelID,
            ApprovalID, ApprovalBy, IFNULL(ItemStatus, 1), CreatedByID);
        INSERT INTO ApprovalDetails (RecordApproveID, ApprovalID, ApprovalBy, ApprovalStatus, ApprovalCount, RecordStatus, UserID,
            AssReposID, AssReposRefNo, MinID, InstitutionCode, CreatedByID)
        VALUES (AssReposID, ApprovalID, ApprovalBy, 1, vCount, IF(vCount >= vMax, 'Approved', 'Pending'), ApprovalID,
            AssReposID, AssReposRefNo, MinID, vInst, CreatedByID);
        UPDATE AssessRepository a
        SET a.ApprovalCount = vCount, a.MaxApprovedCount = vMax, a.IsApproved = (vCount >= vMax),
            a.LastModifiedBy = ApprovalBy, a.DateLastmodified = NOW()
        WHERE a.AssReposID = AssReposID;
        UPDATE PayerAssessDetails d
        SET d.ApprovalCount = vCount, d.MaxApprovedCount = vMax, d.IsApproved = (vCount >= vMax), d.MDAApproval = 1,
            d.LastModifiedBy = ApprovalBy, d.DateLastmodified = NOW()
        WHERE d.AssReposID = AssReposID AND d.IsDeleted = 0;
        SET ErrID = 0;
        IF vCount >= vMax THEN
            SET ErrMsg = 'Assessment approved successfully', ReturnValue = 'Approved';
        ELSE
            SET ErrMsg = CONCAT('Approval ', vCount, ' of ', vMax, ' recorded; the assessment awaits the next approval'),
                ReturnValue = 'Pending';
        END IF;
    END IF;
END
