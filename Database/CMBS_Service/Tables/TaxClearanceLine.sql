-- The lines of a tax clearance certificate as the TaxSmart service holds them (PushParentPaymentInfoDl, read by
-- taxsmart api/tcc/clearance/fetchTccDetailsWebsite/{tccNo}). LineType: Income (LineYear = TaxYear, Amount =
-- TaxPaid), BusinessIncome (LineYear = AssessmentYear, Amount = NetProfit) or Payment (Amount = AmountPaid).
-- Put in by the stand-in's input endpoint taxsmart/api/tcc/clearance/Add.
CREATE TABLE TaxClearanceLine (
    LineID BIGINT NOT NULL AUTO_INCREMENT,
    TccNo VARCHAR(100) NOT NULL,
    LineType VARCHAR(20) NOT NULL,
    LineYear INT,
    Amount DECIMAL(18,2) NOT NULL DEFAULT 0,
    DateCreated DATETIME DEFAULT CURRENT_TIMESTAMP,
    PRIMARY KEY (LineID),
    KEY IX_TaxClearanceLine_TccNo (TccNo)
);
