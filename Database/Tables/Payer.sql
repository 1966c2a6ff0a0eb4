-- Registered payers of a state. No MinID or MappedPayaID columns: MappedPayer.aspx joins Payer LEFT JOIN MappedPayer
-- with "MinID = {0}" and "MappedPayaID IS NULL" unqualified. AgentID may be supplied (random longs, possibly negative).
CREATE TABLE Payer (
    AgentID BIGINT NOT NULL AUTO_INCREMENT,
    AgentUTIN VARCHAR(50),
    AgentName VARCHAR(200),
    Salutation VARCHAR(50),
    Surname VARCHAR(100),
    FirstName VARCHAR(100),
    MiddleName VARCHAR(100),
    Nationality VARCHAR(100),
    Occupation VARCHAR(100),
    StateOfOrigin VARCHAR(100),
    Category VARCHAR(100),
    PresentAddress VARCHAR(500),
    PhoneNO VARCHAR(50),
    Email VARCHAR(200),
    LgaID INT,
    Coybustypecode BIGINT,
    InstitutionCode INT,
    InstitutionName VARCHAR(200),
    MerchantCode VARCHAR(50),
    DateCreated DATETIME DEFAULT CURRENT_TIMESTAMP,
    IsDeleted TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (AgentID)
);
