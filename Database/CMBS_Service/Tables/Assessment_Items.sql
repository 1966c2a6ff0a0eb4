-- Assessment items as the outside assessment/collection system holds them (entity AssessmentItemsDl);
-- Index1 counts them by TaxYear, MerchantCode and MinCode. The stand-in (stubs/RemoteServices, api/Assessment)
-- keeps one row per ItemRefNo: MerchantCode is the institution code, MinCode the agency's MinistryCode; every
-- posted item is approved (IsApproved = 1), a reversed one comes back with IsDeleted = 1. HarmID/HAssRefNo are
-- the demand notice (HarmonizedNotice) that api/Harmonized put the item in; AmountPaid is kept as posted, what
-- was paid is worked out from the collection payments (VwItem).
CREATE TABLE Assessment_Items (
    AssItemID BIGINT NOT NULL AUTO_INCREMENT,
    HarmID BIGINT,
    HAssRefNo VARCHAR(50),
    AssReposRefNo VARCHAR(50),
    ItemRefNo VARCHAR(50),
    OverRideRevenueRefNo VARCHAR(50),
    LevyName VARCHAR(200),
    RevenueCode VARCHAR(50),
    RevenueName VARCHAR(200),
    CategoryName VARCHAR(200),
    CategoryType VARCHAR(200),
    MinCode VARCHAR(50),
    MinName VARCHAR(200),
    MerchantCode VARCHAR(50),
    TaxYear VARCHAR(10),
    AgentUTIN VARCHAR(50),
    AgentName VARCHAR(200),
    Salutation VARCHAR(50),
    PresentAddress VARCHAR(500),
    PhoneNumber VARCHAR(50),
    RevLocAddress VARCHAR(500),
    AsstLocation VARCHAR(200),
    AssessAmount DECIMAL(18,2) DEFAULT 0,
    UnpaidLiabilities DECIMAL(18,2) DEFAULT 0,
    TotalLiabilities DECIMAL(18,2) DEFAULT 0,
    AmountPaid DECIMAL(18,2) DEFAULT 0,
    SignatureSettings INT,
    IsNonAnnual TINYINT(1) NOT NULL DEFAULT 0,
    IsApproved TINYINT(1) NOT NULL DEFAULT 0,
    ReversalComment VARCHAR(500),
    Createdby VARCHAR(100),
    DateCreated DATETIME DEFAULT CURRENT_TIMESTAMP,
    DeletedBy VARCHAR(100),
    DateDeleted DATETIME,
    IsDeleted TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (AssItemID),
    UNIQUE KEY UX_Assessment_Items_ItemRefNo (ItemRefNo)
);
