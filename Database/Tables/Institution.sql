-- A state. InstitutionCode is a code the app supplies (not an identity); StateID is the state's
-- merchant code (the pages use Session["StateID"] as MerchantCode).
CREATE TABLE Institution (
    InstitutionCode INT NOT NULL,
    StateName VARCHAR(200),
    StateID VARCHAR(50),
    DateEntered DATETIME DEFAULT CURRENT_TIMESTAMP,
    IsDeleted TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (InstitutionCode)
);
