-- An agency (MDA). Its audit columns are EnteredBy/DateEntered, not Createdby/DateCreated: LocalRate's inline
-- SQL joins RevenueLocation with Ministry and selects DateCreated, Createdby unqualified, which would be
-- ambiguous if Ministry had them. HarmonizedStatus marks the board (harmonized) agency; it and
-- QuantityBase, NonAssBaseSetUp, AssessmentTypeId are what the login returns into the session.
CREATE TABLE Ministry (
    MinID BIGINT NOT NULL AUTO_INCREMENT,
    MinName VARCHAR(200),
    MinistryCode VARCHAR(50),
    InstitutionCode INT,
    HarmonizedStatus TINYINT(1) NOT NULL DEFAULT 0,
    QuantityBase TINYINT(1) NOT NULL DEFAULT 0,
    NonAssBaseSetUp TINYINT(1) NOT NULL DEFAULT 0,
    AssessmentTypeId INT,
    EnteredBy VARCHAR(100),
    CreatedbyID INT,
    DateEntered DATETIME DEFAULT CURRENT_TIMESTAMP,
    IsDeleted TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (MinID)
);
