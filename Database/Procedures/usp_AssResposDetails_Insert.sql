-- FreshAssessment, ReAssessPayer, AssPayerSetUp, AdditionalPayerSetups, SetupPayerForAssemt
-- (DaAssessRepository.AssessRepository_BulkInsert): raises an assessment of a payer's revenue setups. One
-- AssessRepository header, awaiting approval, and one PayerAssessDetails item per row of the table-valued parameter
-- (RevenueID, RevdespID, RevPayerID, RevenueName, AliasName, Amount, UnpaidLiabilities); the item's category,
-- location and rate come from its RevenuePayerSetup row (RevPayerID). The header's reference is the state's
-- two-digit prefix, the tax year's last two digits and the assessment's number (e.g. 2526000012), an item's the
-- header's and its line number (252600001201). An item is non-annual by its rate (the PayerAssessDetails trigger),
-- the header (IsNonAnnual, AssessmentType 'NonAsst' rather than 'AnnualAsst') when none of its items is annual.
-- ErrID 0 (what AssessRepository.Status reads as success) with the reference in ErrMsg, or -1 with the reason (the
-- payer already has a live assessment by the agency in the year, or there is no item).
CREATE OR REPLACE PROCEDURE usp_AssResposDetails_Insert(IN AssTaxYearID VARCHAR(50), IN AssTaxYear VARCHAR(50),
    IN `Date` VARCHAR(50), IN AssAgentID VARCHAR(100), IN AgentUTIN VARCHAR(100), IN AgentName VARCHAR(200),
    IN PhoneNO VARCHAR(50), IN Email VARCHAR(200), IN AssTotal DECIMAL(18,2), IN AssMinID VARCHAR(50),
    IN AssCreatedby VARCHAR(100), IN AssCreatedByID VARCHAR(50), IN AssMaxAppConstant VARCHAR(50),
    IN GetSignatureSettings BIGINT, IN AssInstitutionCode VARCHAR(50), IN SecondMinID VARCHAR(50),
    IN SecondCreatedby VARCHAR(100), IN SecondCreatedByID VARCHAR(50), IN TotalAmount DECIMAL(18,2),
    IN UnpaidLiabilities DECIMAL(18,2), IN DebtAgentID VARCHAR(50), IN RevLocAddress VARCHAR(500),
    IN AsstLocation VARCHAR(200), IN MerchantCode VARCHAR(50), OUT ErrMsg VARCHAR(1000), OUT ErrID INT,
    IN AssResposDetailType_Temp LONGTEXT)
BEGIN
    DECLARE newId BIGINT;
    DECLARE refNo VARCHAR(50);
    DECLARE maxCount INT;
    DECLARE EXIT HANDLER FOR SQLEXCEPTION
    BEGIN
        ROLLBACK;
        GET DIAGNOSTICS CONDITION 1 ErrMsg = MESSAGE_TEXT;
        SET ErrID = -1;
    END;

    IF EXISTS (SELECT 1 FROM AssessRepository a
               WHERE a.AgentID = AssAgentID AND a.TaxYearID = AssTaxYearID AND a.MinID = AssMinID AND a.IsDeleted = 0) THEN
        SET ErrID = -1, ErrMsg = 'Payer already assessed for this tax year.';
    ELSEIF IFNULL(JSON_LENGTH(AssResposDetailType_Temp), 0) = 0 THEN
        SET ErrID = -1, ErrMsg = 'No revenue item to assess.';
    ELSE
        SET maxCount = IFNULL(NULLIF(CAST(AssMaxAppConstant AS SIGNED), 0),
            IFNULL((SELECT MAX(c.AppApprovalCount) FROM MaxApprovalCount c
                    WHERE c.InstitutionCode = AssInstitutionCode AND c.AppApprovalCode = 'ASSESSMENT'), 1));
        START TRANSACTION;
        INSERT INTO AssessRepository (TaxYearID, TaxYear, AgentID, AgentUTIN, AgentName, PhoneNO, Email, RevLocAddress,
            AsstLocation, MinID, MinistryCode, InstitutionCode, MerchantCode, TotalAmount, UnpaidLiabilities, Total,
            AssessmentType, SignatureSettings, IsApproved, MaxApprovedCount, MaxAppConstant, ApprovalCount,
            Createdby, CreatedByID)
        SELECT AssTaxYearID, AssTaxYear, AssAgentID, AgentUTIN, AgentName, PhoneNO, Email, RevLocAddress,
            AsstLocation, AssMinID, m.MinistryCode, AssInstitutionCode, MerchantCode, IFNULL(TotalAmount, 0),
            IFNULL(UnpaidLiabilities, 0), IFNULL(AssTotal, 0), 'AnnualAsst', NULLIF(GetSignatureSettings, 0), 0,
            maxCount, maxCount, 0, AssCreatedby, AssCreatedByID
        FROM (SELECT 1 AS one) d LEFT JOIN Ministry m ON m.MinID = AssMinID;
        SET newId = LAST_INSERT_ID();
        SET refNo = CONCAT(LEFT(IFNULL(MerchantCode, ''), 2), RIGHT(IFNULL(AssTaxYear, ''), 2), IF(newId < 1000000, LPAD(newId, 6, '0'), newId));

        INSERT INTO PayerAssessDetails (AssReposID, AssReposRefNo, AgentID, AgentUTIN, FinalUTIN, AgentName, PhoneNO,
            Email, RevPayerID, RevenueID, RevenueName, RevenueCode, Alias, RevdespID, CategoryID, CategoryName,
            CategTypeID, CategoryType, LocationID, LocationName, RevLocID, RevLocAddress, RevenueRefNo, Quantity,
            Amount, UnpaidLiabilities, Total_Liabilities, AmountPaid, OutStandingLiabilities, TaxYearID, TaxYear,
            MinID, InstitutionCode, MerchantCode, SignatureSettings, IsApproved, MaxApprovedCount, ApprovalCount,
            Createdby, CreatedByID)
        SELECT newId, refNo, AssAgentID, AgentUTIN, AgentUTIN, AgentName, PhoneNO, Email, j.RevPayerID, j.RevenueID,
            IFNULL(j.RevenueName, rps.RevenueName), rn.RevenueCode, j.AliasName, IFNULL(rps.RevdespID, j.RevdespID),
            rps.CategoryID, rps.CategoryName, rps.CategTypeID, rps.CategoryType, rps.LocationID,
            COALESCE(loc.LocationName, rps.Location), rps.RevLocID, IFNULL(rps.RevLocAddress, RevLocAddress),
            CONCAT(refNo, IF(j.n < 100, LPAD(j.n, 2, '0'), j.n)), IFNULL(rps.Quantity, 1), IFNULL(j.Amount, 0), IFNULL(j.Unpaid, 0),
            IFNULL(j.Amount, 0) + IFNULL(j.Unpaid, 0), 0, IFNULL(j.Amount, 0) + IFNULL(j.Unpaid, 0),
            AssTaxYearID, AssTaxYear, AssMinID, AssInstitutionCode, MerchantCode, NULLIF(GetSignatureSettings, 0), 0,
            maxCount, 0, AssCreatedby, AssCreatedByID
        FROM JSON_TABLE(AssResposDetailType_Temp, '$[*]' COLUMNS (
                n FOR ORDINALITY,
                RevenueID INT PATH '$[0]',
                RevdespID INT PATH '$[1]',
                RevPayerID BIGINT PATH '$[2]',
                RevenueName VARCHAR(200) PATH '$[3]',
                AliasName VARCHAR(200) PATH '$[4]',
                Amount DECIMAL(18,2) PATH '$[5]',
                Unpaid DECIMAL(18,2) PATH '$[6]')) j
        LEFT JOIN RevenuePayerSetup rps ON rps.RevPayerID = j.RevPayerID
        LEFT JOIN RevenueName rn ON rn.RevenueID = j.RevenueID
        LEFT JOIN RevenueLocation loc ON loc.LocationID = rps.LocationID
        ORDER BY j.n;
        UPDATE AssessRepository a SET a.AssReposRefNo = refNo, a.ParentRefNo = refNo,
            a.IsNonAnnual = (SELECT IFNULL(MIN(d.IsNonAnnual), 0) FROM PayerAssessDetails d WHERE d.AssReposID = newId),
            a.AssessmentType = IF(a.IsNonAnnual, 'NonAsst', 'AnnualAsst')
        WHERE a.AssReposID = newId;
        COMMIT;
        SET ErrID = 0, ErrMsg = CONCAT('Payer assessed successfully; assessment ', refNo, ' awaits approval.');
    END IF;
END
