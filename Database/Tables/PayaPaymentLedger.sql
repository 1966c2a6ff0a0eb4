-- The payer ledger: assessments are debits, normalised payments and reversals credits.
-- PaymentRefNumber/ReceiptNo/PaymentDate: a payment taken from the collection system (ServiceScheduler).
CREATE TABLE PayaPaymentLedger (
    PPayID BIGINT NOT NULL AUTO_INCREMENT,
    AgentID BIGINT,
    AgentUTIN VARCHAR(50),
    AssessmentRefNo VARCHAR(50),
    PayerAssDetailID BIGINT,
    Narration VARCHAR(500),
    Debit DECIMAL(18,2) DEFAULT 0,
    Credit DECIMAL(18,2) DEFAULT 0,
    Balance DECIMAL(18,2) DEFAULT 0,
    MinID INT,
    MerchantCode VARCHAR(50),
    CreatedBy VARCHAR(100),
    CreatedDate DATETIME DEFAULT CURRENT_TIMESTAMP,
    DeletedBy VARCHAR(100),
    DateDeleted DATETIME,
    IsDeleted TINYINT(1) NOT NULL DEFAULT 0,
    PaymentRefNumber VARCHAR(100),
    ReceiptNo VARCHAR(100),
    PaymentDate DATETIME,
    PRIMARY KEY (PPayID)
);
