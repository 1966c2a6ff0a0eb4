-- The agencies a payer is expected to be assessed by (InsertIntoPayerMdaAppearance&CategoryMdaReqMapping,
-- its Unmapped twin, usp_PayerExpectedAsstMinsDetails, usp_PayerAvalPlusMinsAsstCount).
CREATE TABLE PayerMdaAppearance (
    AppearanceID INT NOT NULL AUTO_INCREMENT,
    AgentUTIN VARCHAR(50) NOT NULL,
    MinID INT,
    BusinessTypeId BIGINT,
    InstitutionCode INT,
    IsMapped TINYINT(1) NOT NULL DEFAULT 0,
    IsAssessed TINYINT(1) NOT NULL DEFAULT 0,
    Createdby VARCHAR(100),
    CreatedByID BIGINT,
    DateCreated DATETIME DEFAULT CURRENT_TIMESTAMP,
    IsDeleted TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (AppearanceID)
);
