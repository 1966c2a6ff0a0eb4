-- Local government areas (uspSelectedEditedPayerList returns LgaName with LgaID).
CREATE TABLE Lga (
    LgaID INT NOT NULL AUTO_INCREMENT,
    LgaName VARCHAR(200),
    InstitutionCode INT,
    PRIMARY KEY (LgaID)
);
