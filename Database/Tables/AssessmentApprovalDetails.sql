-- Each approval step of an assessment (usp_AssessPayerTrueApprovals).
CREATE TABLE AssessmentApprovalDetails (
    AssessmentDetailID BIGINT NOT NULL AUTO_INCREMENT,
    AssReposID BIGINT,
    AssReposRefNo VARCHAR(50),
    TaxYearID INT,
    AssessmentYear INT,
    MinID INT,
    UserID INT,
    UserLevelID BIGINT,
    ApprovalID INT,
    ApprovalBy VARCHAR(100),
    Comments VARCHAR(500),
    ItemStatus TINYINT(1) NOT NULL DEFAULT 0,
    CreatedByID INT,
    CreatedDate DATETIME DEFAULT CURRENT_TIMESTAMP,
    PRIMARY KEY (AssessmentDetailID)
);
