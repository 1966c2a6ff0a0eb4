-- A harmonized demand notice: a payer's approved assessments of one tax year, across agencies.
-- ReminderDate: when a reminder of the notice was last printed (ServiceScheduler.InsertReminderDate).
CREATE TABLE HarmonizedGen (
    HarmID INT NOT NULL AUTO_INCREMENT,
    HAssRefNo VARCHAR(50),
    TaxYearID INT,
    TaxYear VARCHAR(10),
    AgentID BIGINT,
    AgentUTIN VARCHAR(50),
    AgentName VARCHAR(200),
    PresentAddress VARCHAR(500),
    InstitutionCode INT,
    InstitutionName VARCHAR(200),
    SignatureSettings INT,
    OncePrinted TINYINT(1) NOT NULL DEFAULT 0,
    DatePrinted DATETIME,
    IsReversed TINYINT(1) NOT NULL DEFAULT 0,
    Createdby VARCHAR(100),
    CreatedbyID INT,
    DateCreated DATETIME DEFAULT CURRENT_TIMESTAMP,
    DeletedBy VARCHAR(100),
    DateDeleted DATETIME,
    IsDeleted TINYINT(1) NOT NULL DEFAULT 0,
    ReminderDate DATETIME,
    PRIMARY KEY (HarmID)
);
