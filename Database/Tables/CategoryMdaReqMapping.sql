-- Payers whose business type had (IsMapped = 1) or lacked (0) an agency mapping when they were localized.
CREATE TABLE CategoryMdaReqMapping (
    ReqMappingID INT NOT NULL AUTO_INCREMENT,
    AgentUTIN VARCHAR(50) NOT NULL,
    BusinessTypeId BIGINT,
    InstitutionCode INT,
    IsMapped TINYINT(1) NOT NULL DEFAULT 0,
    Createdby VARCHAR(100),
    CreatedByID BIGINT,
    DateCreated DATETIME DEFAULT CURRENT_TIMESTAMP,
    PRIMARY KEY (ReqMappingID)
);
