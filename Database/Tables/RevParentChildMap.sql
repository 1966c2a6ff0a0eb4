-- Revenue heads mapped from a parent agency to child agencies (entity MapParentRevenue,
-- usp_RevParentChildMap_InsertBulk, SelectChildMapMinistry, BindParentChildMapMinistry). RevParMapID is the parent's RevenueID.
CREATE TABLE RevParentChildMap (
    RevParChildMapID INT NOT NULL AUTO_INCREMENT,
    RevParMapID INT,
    ParentMinID INT,
    ChildMinID INT,
    RevenueID INT,
    RevenueCode VARCHAR(50),
    RevenueName VARCHAR(200),
    InstitutionCode INT,
    ParentCreatedbyID INT,
    ChildCreatedbyID INT,
    DateEntered DATETIME DEFAULT CURRENT_TIMESTAMP,
    IsDeleted TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (RevParChildMapID)
);
