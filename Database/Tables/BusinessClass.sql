CREATE TABLE BusinessClass (
    BusinessClassId BIGINT NOT NULL AUTO_INCREMENT,
    BusinessClassName VARCHAR(200),
    InstitutionCode INT,
    IsDeleted TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (BusinessClassId)
);
