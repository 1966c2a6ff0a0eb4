-- Modified rates awaiting approval (usp_InsertRevRateSetupEditTempTbl; approved via ~/ApproveRateModification).
CREATE TABLE RevRateSetupEditTemp (
    RevRateEditID INT NOT NULL AUTO_INCREMENT,
    RevLocID INT,
    RevCatTypeID INT,
    RevdespID INT,
    RevenueID INT,
    LocationID INT,
    Amount DECIMAL(18,2) DEFAULT 0,
    MinID INT,
    InstitutionCode INT,
    Createdby VARCHAR(100),
    CreatedID INT,
    DateCreated DATETIME DEFAULT CURRENT_TIMESTAMP,
    IsApproved TINYINT(1) NOT NULL DEFAULT 0,
    ApprovalCount INT NOT NULL DEFAULT 0,
    IsDeleted TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (RevRateEditID)
);
