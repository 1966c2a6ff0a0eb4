CREATE TABLE BusinessType (
    BusinessTypeId BIGINT NOT NULL AUTO_INCREMENT,
    BusinessTypeName VARCHAR(200),
    BusinessClassId BIGINT,
    InstitutionCode INT,
    IsDeleted TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (BusinessTypeId)
);
