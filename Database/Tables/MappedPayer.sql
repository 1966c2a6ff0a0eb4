-- A payer taken on (mapped) by an agency (entity Mappedpayer; its Telephone/Address are PhoneNO/PresentAddress here,
-- the names the inline SQL reads).
-- IsPushedOnline/DatePushedOnline: last sent to the online service (ServiceScheduler); an edit after that
-- (DateModified later) or IsPushedOnline = 0 sends it again.
CREATE TABLE MappedPayer (
    MappedPayaID INT NOT NULL AUTO_INCREMENT,
    AgentID BIGINT,
    AgentUTIN VARCHAR(50),
    AgentName VARCHAR(200),
    Salutation VARCHAR(50),
    PresentAddress VARCHAR(500),
    PhoneNO VARCHAR(50),
    Email VARCHAR(200),
    LgaID INT,
    Coybustypecode BIGINT,
    BusinessTypeId BIGINT,
    BusinessClassId BIGINT,
    MinID INT,
    InstitutionCode INT,
    MerchantCode VARCHAR(50),
    Mappedby VARCHAR(100),
    MappedbyID INT,
    MappedDate DATETIME DEFAULT CURRENT_TIMESTAMP,
    ModifiedBy VARCHAR(100),
    DateModified DATETIME,
    DeletedBy VARCHAR(100),
    DateDeleted DATETIME,
    IsDeleted TINYINT(1) NOT NULL DEFAULT 0,
    IsPushedOnline TINYINT(1) NOT NULL DEFAULT 0,
    DatePushedOnline DATETIME,
    PRIMARY KEY (MappedPayaID)
);
