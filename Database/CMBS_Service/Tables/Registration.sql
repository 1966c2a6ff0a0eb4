-- Payers as the outside registration system holds them (entity RegistrationInfoObject; GetPayerDetailsFromRegistration
-- reads TaxAgentTIN, OrganizationName, Address, Email, BusinessTypeID, RequestForModification).
-- BusinessTypeID is text: ViewAbsorbPayer reads it "as string" before converting.
-- The stand-in's registration form (stubs/RemoteServices, registration/Organization) adds the rows: TaxAgentTIN is
-- the UTIN it gives out, MerchantCode the state's StateID, Address the joined address as RegistrationInfoObject
-- shows it.
CREATE TABLE Registration (
    RegistrationID INT NOT NULL AUTO_INCREMENT,
    TaxAgentTIN VARCHAR(50) NOT NULL,
    OrganizationName VARCHAR(200),
    BranchName VARCHAR(200),
    PayerType VARCHAR(50),
    Address VARCHAR(500),
    Address1 VARCHAR(500),
    Address2 VARCHAR(500),
    City VARCHAR(100),
    Phone VARCHAR(50),
    Email VARCHAR(200),
    LgaID INT,
    LgaName VARCHAR(200),
    BusinessTypeID VARCHAR(50),
    BusinessTypeName VARCHAR(200),
    BusinessClassId BIGINT,
    BusinessClassName VARCHAR(200),
    MerchantCode VARCHAR(50),
    InstitutionCode INT,
    AppName VARCHAR(50),
    RequestForModification TINYINT(1) NOT NULL DEFAULT 0,
    ReasonForRequest VARCHAR(500),
    RequestedBy VARCHAR(100),
    DateCreated DATETIME DEFAULT CURRENT_TIMESTAMP,
    PRIMARY KEY (RegistrationID),
    UNIQUE KEY UX_Registration_TaxAgentTIN (TaxAgentTIN)
);
