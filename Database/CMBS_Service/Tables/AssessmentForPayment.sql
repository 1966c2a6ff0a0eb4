-- An assessment opened for payment at the payment validation service (api/PushAssessmentForPayment, posted by
-- ServiceScheduler.TriggerSelectSingleAssTransForPayment as PushParentAsstForPayDl with its items): the parent
-- row has no ParentRefNo, each item row names its parent. TotalAmount is what a payment against the reference
-- is measured with (excess payments).
CREATE TABLE AssessmentForPayment (
    AssessmentRefNo VARCHAR(100) NOT NULL,
    ParentRefNo VARCHAR(100),
    PayerName VARCHAR(200),
    Telephone VARCHAR(50),
    Address VARCHAR(500),
    TotalAmount DECIMAL(18,2) DEFAULT 0,
    Narration VARCHAR(500),
    RevenueCode VARCHAR(50),
    RevenueName VARCHAR(200),
    DateCreated DATETIME DEFAULT CURRENT_TIMESTAMP,
    PRIMARY KEY (AssessmentRefNo)
);
