-- The assessments a notice consolidates (usp_HarmonizedDetails_Insert).
CREATE TABLE HarmonizedDetails (
    HarmDetailID INT NOT NULL AUTO_INCREMENT,
    HarmID INT NOT NULL,
    HAssRefNo VARCHAR(50),
    AssReposID BIGINT NOT NULL,
    AssReposRefNo VARCHAR(50),
    AgentID BIGINT,
    AgentUTIN VARCHAR(50),
    MinID INT,
    TaxYearID INT,
    TaxYear VARCHAR(10),
    Total DECIMAL(18,2) DEFAULT 0,
    InstitutionCode INT,
    Createdby VARCHAR(100),
    CreatedbyID INT,
    DateCreated DATETIME DEFAULT CURRENT_TIMESTAMP,
    IsDeleted TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (HarmDetailID)
);
