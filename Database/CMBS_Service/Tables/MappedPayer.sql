-- A payer mapped to an agency, as the online service holds it (entity MappedPayerDl, posted by
-- ServiceScheduler.PushSelectMappedPayerOnline to api/MappedPayer). One row per payer and agency (MinCode):
-- a later post updates it, api/DeleteEditedPayerOnline(ByMinId) removes it. ExpectedMinsCount on the harmonized
-- lists is the number of agencies a payer is mapped to.
CREATE TABLE MappedPayer (
    MappedPayerID BIGINT NOT NULL AUTO_INCREMENT,
    AppMappedPayerId BIGINT,
    AgentUtin VARCHAR(50) NOT NULL,
    MinCode VARCHAR(50) NOT NULL,
    AgentID VARCHAR(50),
    AgentName VARCHAR(200),
    Salutation VARCHAR(50),
    PresentAddress VARCHAR(500),
    PhoneNo VARCHAR(50),
    Email VARCHAR(200),
    Coybustypecode BIGINT,
    LgaId BIGINT,
    MerchantCode VARCHAR(50),
    ReasonForRequest VARCHAR(500),
    DateCreated DATETIME DEFAULT CURRENT_TIMESTAMP,
    DateModified DATETIME,
    PRIMARY KEY (MappedPayerID),
    UNIQUE KEY UX_MappedPayer_Utin_MinCode (AgentUtin, MinCode)
);
