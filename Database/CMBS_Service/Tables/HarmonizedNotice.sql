-- A harmonized demand notice as the online service holds it: made by api/Harmonized (entity HarmonizedDl) from
-- the payer's approved items of the tax year that were in no notice yet (or the items of one assessment,
-- AssReposRefNo, when the manual page posts it); the items point at it through Assessment_Items.HarmID.
-- InstitutionCode is the MerchantCode the pages post (Session InstitutionCode), StateCode the StateID,
-- MerchantName the state's name. OncePrinted is set by api/SetHarmPrintedValue.
CREATE TABLE HarmonizedNotice (
    HarmID BIGINT NOT NULL AUTO_INCREMENT,
    HAssRefNo VARCHAR(50),
    InstitutionCode VARCHAR(50) NOT NULL,
    StateCode VARCHAR(50),
    MerchantName VARCHAR(200),
    TaxYear VARCHAR(10) NOT NULL,
    AgentUtin VARCHAR(50) NOT NULL,
    AgentName VARCHAR(200),
    PresentAddress VARCHAR(500),
    MinId BIGINT,
    AssReposRefNo VARCHAR(50),
    HarmonizedAmount DECIMAL(18,2) DEFAULT 0,
    OncePrinted TINYINT(1) NOT NULL DEFAULT 0,
    PrintCount INT NOT NULL DEFAULT 0,
    DatePrinted DATETIME,
    Createdby VARCHAR(100),
    DateCreated DATETIME DEFAULT CURRENT_TIMESTAMP,
    IsDeleted TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (HarmID),
    UNIQUE KEY UX_HarmonizedNotice_HAssRefNo (HAssRefNo)
);
