CREATE TABLE SignatureSettings (
    SignatureId INT NOT NULL AUTO_INCREMENT,
    InstitutionCode INT NOT NULL,
    SignatoryTitle VARCHAR(200),
    SignatoryOffice VARCHAR(200),
    SignatureUrl VARCHAR(500),
    OfficeAddress VARCHAR(500),
    OfficeAddress1 VARCHAR(500),
    OfficeAddress2 VARCHAR(500),
    OfficeEmail VARCHAR(200),
    OfficePhone VARCHAR(50),
    IsActive TINYINT(1) NOT NULL DEFAULT 1,
    PRIMARY KEY (SignatureId)
);
