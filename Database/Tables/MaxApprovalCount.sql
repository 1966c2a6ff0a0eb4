-- Approvals needed per kind of record; AppApprovalCode holds the appSettings codes
-- (AssessmentApprovalCode, PayerSetupApprovalCode, UserCreationApprovalCode).
CREATE TABLE MaxApprovalCount (
    MaxApprovalID INT NOT NULL AUTO_INCREMENT,
    InstitutionCode INT NOT NULL,
    AppApprovalCode VARCHAR(50) NOT NULL,
    AppApprovalCount INT NOT NULL DEFAULT 1,
    Description VARCHAR(200),
    PRIMARY KEY (MaxApprovalID)
);
