-- A payment as the collection system holds it (CollectionReportDto / Paymentinfo). Put in by the stand-in's
-- input endpoint collection/api/collection/payment/Add. MerchantCode is the state's StateID, AgencyCode the
-- agency's MinistryCode, AsstReferenceNumber what it was paid against (an item's ItemRefNo, an assessment's
-- AssReposRefNo or a demand notice's HAssRefNo; empty for a payment without assessment) - set at input or later
-- by the payment confirmation (confirmpayment/confirmation/payment/assessment). Acknowledged: the app's
-- collection job recorded it (collection AcknowledgePaymentWithAsst with Status true).
CREATE TABLE Payment (
    PaymentID BIGINT NOT NULL AUTO_INCREMENT,
    PaymentRefNumber VARCHAR(100) NOT NULL,
    PaymentDate DATETIME NOT NULL,
    TaxYear VARCHAR(10) NOT NULL,
    MerchantCode VARCHAR(50) NOT NULL,
    AsstReferenceNumber VARCHAR(100),
    PayerReferenceNumber VARCHAR(100),
    PayerId VARCHAR(50),
    PayerName VARCHAR(200),
    PayerAddress VARCHAR(500),
    ReceiptNo VARCHAR(100),
    Amount DECIMAL(18,2) NOT NULL,
    RevenueCode VARCHAR(50),
    RevenueName VARCHAR(200),
    AgencyCode VARCHAR(50),
    AgencyName VARCHAR(200),
    ConfirmedBy VARCHAR(100),
    DateConfirmed DATETIME,
    Acknowledged TINYINT(1) NOT NULL DEFAULT 0,
    AcknowledgeMessage VARCHAR(500),
    DateAcknowledged DATETIME,
    DateCreated DATETIME DEFAULT CURRENT_TIMESTAMP,
    PRIMARY KEY (PaymentID),
    UNIQUE KEY UX_Payment_PaymentRefNumber (PaymentRefNumber),
    KEY IX_Payment_AsstReferenceNumber (AsstReferenceNumber)
);
