-- The local government areas of a state (entity LocalGovtDl), as api/BindLocalGovt/{institutionCode} lists them
-- and the registration form offers them. Rows: Data/LocalGovt.sql.
CREATE TABLE LocalGovt (
    LgaId INT NOT NULL,
    LgaName VARCHAR(200) NOT NULL,
    InstitutionCode INT NOT NULL,
    PRIMARY KEY (LgaId)
);
