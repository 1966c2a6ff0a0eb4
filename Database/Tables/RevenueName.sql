-- Revenue heads of an agency (entity Revenue); the institution comes through Ministry.
CREATE TABLE RevenueName (
    RevenueID INT NOT NULL AUTO_INCREMENT,
    RevenueCode VARCHAR(50),
    RevenueName VARCHAR(200),
    MinID INT,
    DateEntered DATETIME DEFAULT CURRENT_TIMESTAMP,
    IsDeleted TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (RevenueID)
);
