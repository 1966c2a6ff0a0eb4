CREATE TABLE RevenueMode (
    RevenueModeID INT NOT NULL AUTO_INCREMENT,
    RevenueModeName VARCHAR(100),
    PRIMARY KEY (RevenueModeID)
);
