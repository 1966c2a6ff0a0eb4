-- One revenue line of an assessment. Total_Liabilities = Amount + UnpaidLiabilities;
-- OutStandingLiabilities = Total_Liabilities - AmountPaid (the pages sum it with Field<decimal>).
-- IsPushedOnline / IsReversalPushedOnline: the item (its reversal) reached the online service (ServiceScheduler).
-- IsNonAnnual: the item's rate is not annual (FrequencyID 2); see the trigger below.
CREATE TABLE PayerAssessDetails (
    PayerAssDetailID BIGINT NOT NULL AUTO_INCREMENT,
    AssReposID BIGINT,
    AssReposRefNo VARCHAR(50),
    AgentID BIGINT,
    AgentUTIN VARCHAR(50),
    FinalUTIN VARCHAR(50),
    AgentName VARCHAR(200),
    Salutation VARCHAR(50),
    PhoneNO VARCHAR(50),
    Email VARCHAR(200),
    RevPayerID BIGINT,
    RevenueID INT,
    RevenueName VARCHAR(200),
    RevenueCode VARCHAR(50),
    RevNameInterpretation VARCHAR(200),
    Alias VARCHAR(200),
    RevdespID INT,
    CategoryID INT,
    CategoryName VARCHAR(200),
    CategTypeID INT,
    CategoryType VARCHAR(200),
    LocationID INT,
    LocationName VARCHAR(200),
    RevLocID INT,
    RevLocAddress VARCHAR(500),
    RevenueRefNo VARCHAR(50),
    OverRideRevenueRefNo VARCHAR(50),
    AssessmentCount INT NOT NULL DEFAULT 0,
    Quantity INT NOT NULL DEFAULT 1,
    Amount DECIMAL(18,2) DEFAULT 0,
    UnpaidLiabilities DECIMAL(18,2) DEFAULT 0,
    Total_Liabilities DECIMAL(18,2) DEFAULT 0,
    AmountPaid DECIMAL(18,2) DEFAULT 0,
    OutStandingLiabilities DECIMAL(18,2) DEFAULT 0,
    AmountPaidLastmodifiedDate DATETIME,
    TaxYearID INT,
    TaxYear VARCHAR(10),
    MinID INT,
    InstitutionCode INT,
    MerchantCode VARCHAR(50),
    SignatureSettings INT,
    IsApproved TINYINT(1) NOT NULL DEFAULT 0,
    MaxApprovedCount INT NOT NULL DEFAULT 0,
    ApprovalCount INT NOT NULL DEFAULT 0,
    MDAApproval TINYINT(1) NOT NULL DEFAULT 0,
    DisapproveComment VARCHAR(500),
    HarmRequest TINYINT(1) NOT NULL DEFAULT 0,
    ReversalRequest TINYINT(1) NOT NULL DEFAULT 0,
    IsReversed TINYINT(1) NOT NULL DEFAULT 0,
    ReversalComment VARCHAR(500),
    ReversalDisapprovedComment VARCHAR(500),
    UploadStatus TINYINT(1) NOT NULL DEFAULT 0,
    ReversalUploadStatus TINYINT(1) NOT NULL DEFAULT 0,
    IsNonAnnual TINYINT(1) NOT NULL DEFAULT 0,
    IsNewRecord TINYINT(1) NOT NULL DEFAULT 0,
    IsRenewal TINYINT(1) NOT NULL DEFAULT 0,
    IsFresh TINYINT(1) NOT NULL DEFAULT 0,
    Createdby VARCHAR(100),
    CreatedByID INT,
    CreatedDate DATETIME DEFAULT CURRENT_TIMESTAMP,
    LastModifiedBy VARCHAR(100),
    DateLastmodified DATETIME,
    DeletedBy VARCHAR(100),
    DateDeleted DATETIME,
    IsDeleted TINYINT(1) NOT NULL DEFAULT 0,
    IsPushedOnline TINYINT(1) NOT NULL DEFAULT 0,
    IsReversalPushedOnline TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (PayerAssDetailID)
);
-- An item is non-annual when its rate is not annual: the rate is its RevdespID (the setup-based items), or, for an
-- item typed in by hand, the live rates of its revenue, category and sub-category, none of them annual. An item whose
-- rate is not found stays annual.
CREATE TRIGGER PayerAssessDetails_IsNonAnnual BEFORE INSERT ON PayerAssessDetails FOR EACH ROW
    SET NEW.IsNonAnnual = IFNULL((SELECT MIN(rd.FrequencyID <> 2) FROM RevenueSetUpDescription rd
        WHERE rd.RevdespID = NEW.RevdespID
           OR NEW.RevdespID IS NULL AND rd.IsDeleted = 0 AND rd.RevdespID IN (SELECT rc.RevdespID FROM RevenueCatTypeSetupDetails rc
               WHERE rc.RevenueID = NEW.RevenueID AND rc.CategoryName = NEW.CategoryName AND rc.CategoryType = NEW.CategoryType
                 AND rc.IsDeleted = 0)), 0);
