-- History of rate amounts replaced on approval (usp_UpdateRevenueReversalTbl).
CREATE TABLE RevenueReversal (
    RevenueReversalID INT NOT NULL AUTO_INCREMENT,
    RevdespID INT,
    RevenueID INT,
    RevLocID INT,
    Amount DECIMAL(18,2) DEFAULT 0,
    MinID INT,
    InstitutionCode INT,
    CreatedBy VARCHAR(100),
    DateCreated DATETIME DEFAULT CURRENT_TIMESTAMP,
    PRIMARY KEY (RevenueReversalID)
);
