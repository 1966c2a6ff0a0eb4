CREATE OR REPLACE PROCEDURE usp_PayerSetupUpdate(IN MinID INT, IN MaxAppConstant INT, IN CreatedBy VARCHAR(100),
    IN CreatedByID INT, IN Alias VARCHAR(200), IN ModuleID INT, IN RevenueID INT, IN RevdespID INT,
    IN RevenueName VARCHAR(200), IN AgentID BIGINT, IN AgentUtin VARCHAR(50), IN AgentName VARCHAR(200),
    IN CategoryID INT, IN CategoryName VARCHAR(200), IN CategoryType VARCHAR(200), IN CategTypeID INT, IN RevLocID INT,
    IN Location VARCHAR(200), IN LocationID INT, IN RevLocAddress VARCHAR(500), IN FileNumber VARCHAR(100),
    IN RevPayerID BIGINT, IN TaxYear VARCHAR(10), IN TaxYearID INT, IN Quantity DECIMAL(18,2),
    IN OriginalAmt DECIMAL(18,2), IN Amount DECIMAL(18,2), IN UnpaidLiabilities DECIMAL(18,2))
BEGIN
    -- Saves a modification of setup RevPayerID (SetupPayerForAssemt) as a new setup awaiting the checker's
    -- approval (usp_RevenuePayerSetupModificationApproval); it replaces RevPayerID once approved.
    INSERT INTO RevenuePayerSetup (AgentID, AgentUTIN, AgentName, PhoneNO, Email, RevenueID, RevenueName, Alias, RevdespID,
        CategoryID, CategoryName, CategTypeID, CategoryType, LocationID, Location, RevLocID, RevLocAddress, FileNumber,
        Quantity, OriginalAmt, Amount, Total, UnpaidLiabilities, LiabilitiesComment, TaxYearID, TaxYear, TypeID, ModuleID,
        MinID, InstitutionCode, Action, RequestType, IsApproved, MaxApprovedCount, ApprovalCount, MaxAppConstant,
        Createdby, CreatedByID, PreviousRevPayerID)
    SELECT AgentID, IFNULL(NULLIF(AgentUtin, ''), p.AgentUTIN), AgentName, p.PhoneNO, p.Email, RevenueID, RevenueName,
        Alias, RevdespID, CategoryID, CategoryName, CategTypeID, CategoryType, LocationID, Location, RevLocID,
        RevLocAddress, FileNumber, IFNULL(Quantity, 1), OriginalAmt, Amount, IFNULL(Amount, 0) + IFNULL(UnpaidLiabilities, 0),
        UnpaidLiabilities, p.LiabilitiesComment, TaxYearID, TaxYear, p.TypeID, ModuleID, MinID, p.InstitutionCode,
        'New Entry For Modification', p.RequestType, 0, IFNULL(MaxAppConstant, 0), 0, IFNULL(MaxAppConstant, 0),
        CreatedBy, CreatedByID, RevPayerID
    FROM RevenuePayerSetup p
    WHERE p.RevPayerID = RevPayerID;
END
