-- A fresh assessment of a payer for a tax year (AssessRepository_BulkInsert): the header, and one line per row of
-- AssResposDetailType_Temp (JSON rows [RevenueID, RevdespID, RevPayerID, RevenueName, AliasName, Amount,
-- UnpaidLiabilities]) with the rest of the line from its payer setup (RevPayerID). It awaits AssMaxAppConstant
-- approvals. ErrID 0: saved; -1: the payer already has a live assessment by the agency for the year.
CREATE OR REPLACE PROCEDURE usp_AssResposDetails_Insert(
    IN AssTaxYearID VARCHAR(50), IN AssTaxYear VARCHAR(50), IN `Date` VARCHAR(50), IN AssAgentID VARCHAR(100),
    IN AgentUTIN VARCHAR(100), IN AgentName VARCHAR(100), IN PhoneNO VARCHAR(20), IN Email VARCHAR(100),
    IN AssTotal VARCHAR(50), IN AssMinID VARCHAR(50), IN AssCreatedby VARCHAR(50), IN AssCreatedByID VARCHAR(50),
    IN AssMaxAppConstant VARCHAR(50), IN GetSignatureSettings BIGINT, IN AssInstitutionCode VARCHAR(50),
    IN SecondMinID VARCHAR(50), IN SecondCreatedby VARCHAR(50), IN SecondCreatedByID VARCHAR(50),
    IN TotalAmount VARCHAR(50), IN UnpaidLiabilities VARCHAR(50), IN DebtAgentID VARCHAR(50),
    IN RevLocAddress VARCHAR(500), IN AsstLocation VARCHAR(200), IN MerchantCode VARCHAR(50),
    OUT ErrMsg VARCHAR(1000), OUT ErrID VARCHAR(50), IN AssResposDetailType_Temp LONGTEXT)
BEGIN
    DECLARE vReposID BIGINT;
    DECLARE vRefNo VARCHAR(50);
    IF EXISTS (SELECT 1 FROM AssessRepository a
               WHERE a.AgentID = AssAgentID AND a.TaxYearID = AssTaxYearID AND a.MinID = AssMinID AND a.IsDeleted = 0) THEN
        SET ErrID = '-1', ErrMsg = 'Payer already assessed for this tax year';
    ELSEIF IFNULL(JSON_LENGTH(AssResposDetailType_Temp), 0) = 0 THEN
        SET ErrID = '4', ErrMsg = 'There is no payer setup to assess';
    ELSE
        INSERT INTO AssessRepository (TaxYearID, TaxYear, AgentID, AgentUTIN, AgentName, PhoneNO, Email, RevLocAddress,
            AsstLocation, MinID, MinistryCode, InstitutionCode, MerchantCode, TotalAmount, UnpaidLiabilities, Total,
            AssessmentType, SignatureSettings, IsApproved, MaxApprovedCount, ApprovalCount, MaxAppConstant,
            Createdby, CreatedByID, DateCreated)
        SELECT AssTaxYearID, AssTaxYear, AssAgentID, AgentUTIN, AgentName, PhoneNO, Email, RevLocAddress,
            AsstLocation, AssMinID, m.MinistryCode, AssInstitutionCode, MerchantCode, IFNULL(TotalAmount, 0),
            IFNULL(UnpaidLiabilities, 0), IFNULL(AssTotal, 0), 'Fresh', GetSignatureSettings, 0,
            GREATEST(IFNULL(AssMaxAppConstant, 1), 1), 0, IFNULL(AssMaxAppConstant, 0), AssCreatedby, AssCreatedByID, NOW()
        FROM (SELECT 1) one LEFT JOIN Ministry m ON m.MinID = AssMinID;
        SET vReposID = LAST_INSERT_ID();
        SET vRefNo = CONCAT('ASS', AssTaxYear, LPAD(vReposID, 7, '0'));
        UPDATE AssessRepository a SET a.AssReposRefNo = vRefNo WHERE a.AssReposID = vReposID;

        INSERT INTO PayerAssessDetails (AssReposID, AssReposRefNo, AgentID, AgentUTIN, FinalUTIN, AgentName, PhoneNO, Email,
            RevPayerID, RevenueID, RevenueName, Alias, RevdespID, CategoryID, CategoryName, CategTypeID, CategoryType,
            LocationID, LocationName, RevLocID, RevLocAddress, RevenueRefNo, Quantity, Amount, UnpaidLiabilities,
            Total_Liabilities, AmountPaid, OutStandingLiabilities, TaxYearID, TaxYear, MinID, InstitutionCode, MerchantCode,
            SignatureSettings, IsApproved, MaxApprovedCount, ApprovalCount, IsFresh, IsNewRecord, Createdby, CreatedByID,
            CreatedDate)
        SELECT vReposID, vRefNo, AssAgentID, AgentUTIN, AgentUTIN, AgentName, PhoneNO, Email,
            t.RevPayerID, t.RevenueID, t.RevenueName, t.AliasName, t.RevdespID, rps.CategoryID, rps.CategoryName,
            rps.CategTypeID, rps.CategoryType, rps.LocationID, rps.Location, rps.RevLocID, rps.RevLocAddress,
            CONCAT(vRefNo, '-', t.RevPayerID), IFNULL(rps.Quantity, 1), IFNULL(t.Amount, 0), IFNULL(t.UnpaidLiabilities, 0),
            IFNULL(t.Amount, 0) + IFNULL(t.UnpaidLiabilities, 0), 0, IFNULL(t.Amount, 0) + IFNULL(t.UnpaidLiabilities, 0),
            AssTaxYearID, AssTaxYear, SecondMinID, AssInstitutionCode, MerchantCode, GetSignatureSettings, 0,
            GREATEST(IFNULL(AssMaxAppConstant, 1), 1), 0, 1, 1, SecondCreatedby, SecondCreatedByID, NOW()
        FROM JSON_TABLE(AssResposDetailType_Temp, '$[*]' COLUMNS (
            RevenueID INT PATH '$[0]',
            RevdespID INT PATH '$[1]',
            RevPayerID BIGINT PATH '$[2]',
            RevenueName VARCHAR(200) PATH '$[3]',
            AliasName VARCHAR(200) PATH '$[4]',
            Amount DECIMAL(18,2) PATH '$[5]',
            UnpaidLiabilities DECIMAL(18,2) PATH '$[6]')) t
        LEFT JOIN RevenuePayerSetup rps ON rps.RevPayerID = t.RevPayerID;

        SET ErrID = '0', ErrMsg = CONCAT('Payer assessed successfully (', vRefNo, ') and awaiting approval');
    END IF;
END
