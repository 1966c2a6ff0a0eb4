-- A payer set up for a revenue rate (revenue, category, location, amount) in a tax year. Action says what
-- awaits approval (usp_RevenuePayerSetupApproval returns it); Disabled marks payers disabled for assessment.
-- Action: NULL or 'New Entry' (new, awaiting approval), 'Approved'; a modification (SetupPayerForAssemt) is a new
-- row 'New Entry For Modification' whose PreviousRevPayerID is the row it replaces ('Modification Requested',
-- IsDeleted = 1 meanwhile); 'New Entry For Deletion' (IsDeleted = 1) awaits a deletion's approval; rows that
-- ended are IsDeleted = 1, IsApproved = 0 with 'Modified', 'Deleted' or 'Disapproved' (DisapproveComment).
CREATE TABLE RevenuePayerSetup (
    RevPayerID BIGINT NOT NULL AUTO_INCREMENT,
    AgentID BIGINT,
    AgentUTIN VARCHAR(50),
    AgentName VARCHAR(200),
    PhoneNO VARCHAR(50),
    Email VARCHAR(200),
    RevenueID INT,
    RevenueName VARCHAR(200),
    Alias VARCHAR(200),
    RevdespID INT,
    CategoryID INT,
    CategoryName VARCHAR(200),
    CategTypeID INT,
    CategoryType VARCHAR(200),
    LocationID INT,
    Location VARCHAR(200),
    RevLocID INT,
    RevLocAddress VARCHAR(500),
    FileNumber VARCHAR(100),
    Quantity INT NOT NULL DEFAULT 1,
    OriginalAmt DECIMAL(18,2) DEFAULT 0,
    Amount DECIMAL(18,2) DEFAULT 0,
    Total DECIMAL(18,2) DEFAULT 0,
    UnpaidLiabilities DECIMAL(18,2) DEFAULT 0,
    LiabilitiesComment VARCHAR(500),
    TaxYearID INT,
    TaxYear VARCHAR(10),
    TypeID INT,
    ModuleID INT,
    MinID INT,
    InstitutionCode INT,
    Action VARCHAR(50),
    RequestType VARCHAR(50),
    IsApproved TINYINT(1) NOT NULL DEFAULT 0,
    MaxApprovedCount INT NOT NULL DEFAULT 0,
    ApprovalCount INT NOT NULL DEFAULT 0,
    MaxAppConstant INT NOT NULL DEFAULT 0,
    Disabled TINYINT(1) NOT NULL DEFAULT 0,
    DisapproveComment VARCHAR(500),
    ReversalComment VARCHAR(500),
    Createdby VARCHAR(100),
    CreatedByID INT,
    DateCreated DATETIME DEFAULT CURRENT_TIMESTAMP,
    LastModifiedBy VARCHAR(100),
    LastDateModified DATETIME,
    IsDeleted TINYINT(1) NOT NULL DEFAULT 0,
    PreviousRevPayerID BIGINT,
    PRIMARY KEY (RevPayerID)
);
-- The payer-creation pages bulk-copy setups without InstitutionCode (it is the agency's state) and without Total
-- (Amount plus UnpaidLiabilities, as usp_PayerSetupUpdate computes it).
CREATE TRIGGER RevenuePayerSetup_InstitutionCode BEFORE INSERT ON RevenuePayerSetup FOR EACH ROW
    SET NEW.InstitutionCode = IFNULL(NEW.InstitutionCode, (SELECT m.InstitutionCode FROM Ministry m WHERE m.MinID = NEW.MinID)),
        NEW.Total = IFNULL(NULLIF(NEW.Total, 0), IFNULL(NEW.Amount, 0) + IFNULL(NEW.UnpaidLiabilities, 0));
