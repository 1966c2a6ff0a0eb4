-- Host names per state, for usp_StateUrl_Compare(@StateUrlName) (returns StateID, StateName, InstitutionCode
-- joined from Institution).
CREATE TABLE StateUrl (
    StateUrlID INT NOT NULL AUTO_INCREMENT,
    StateUrlName VARCHAR(200) NOT NULL,
    InstitutionCode INT NOT NULL,
    IsDeleted TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (StateUrlID)
);
