-- AdditionalPayerSetups (DaAssessRepository.AssessRepository_BulkInsertAdditional): the setups added to a payer
-- already assessed go onto its live assessment by the agency for the tax year. The rows of the table-valued parameter
-- (RevenueID, RevdespID, RevPayerID, RevenueName, AliasName, Amount, UnpaidLiabilities; as for
-- usp_AssResposDetails_Insert) that are not on it yet become its next items, its totals are summed again and it goes
-- back for approval and whether it is non-annual is worked out again (as usp_AssResposDetails_Insert works it out);
-- with no live assessment a new one is raised, numbered as usp_AssResposDetails_Insert numbers them. ErrID 0 with the
-- reference in ErrMsg, or -1 with the reason.
CREATE OR REPLACE PROCEDURE usp_AssResposDetails_InsertAdditional(IN AssTaxYearID VARCHAR(50), IN AssTaxYear VARCHAR(50),
    IN `Date` VARCHAR(50), IN AssAgentID VARCHAR(100), IN AgentUTIN VARCHAR(100), IN AgentName VARCHAR(200),
    IN PhoneNO VARCHAR(50), IN Email VARCHAR(200), IN AssTotal DECIMAL(18,2), IN AssMinID VARCHAR(50),
    IN AssCreatedby VARCHAR(100), IN AssCreatedByID VARCHAR(50), IN AssMaxAppConstant VARCHAR(50),
    IN GetSignatureSettings BIGINT, IN AssInstitutionCode VARCHAR(50), IN SecondMinID VARCHAR(50),
    IN SecondCreatedby VARCHAR(100), IN SecondCreatedByID VARCHAR(50), IN TotalAmount DECIMAL(18,2),
    IN UnpaidLiabilities DECIMAL(18,2), IN DebtAgentID VARCHAR(50), IN RevLocAddress VARCHAR(500),
    IN AsstLocation VARCHAR(200), IN MerchantCode VARCHAR(50), OUT ErrMsg VARCHAR(1000), OUT ErrID INT,
    IN AssResposDetailType_Temp LONGTEXT)
BEGIN
    DECLARE reposId BIGINT;
    DECLARE refNo VARCHAR(50);
    DECLARE lastLine INT;
    DECLARE maxCount INT;
    DECLARE EXIT HANDLER FOR SQLEXCEPTION
    BEGIN
        ROLLBACK;
        GET DIAGNOSTICS CONDITION 1 ErrMsg = MESSAGE_TEXT;
        SET ErrID = -1;
    END;

    IF IFNULL(JSON_LENGTH(AssResposDetailType_Temp), 0) = 0 THEN
        SET ErrID = -1, ErrMsg = 'No revenue item to assess.';
    ELSE
        SET maxCount = IFNULL(NULLIF(CAST(AssMaxAppConstant AS SIGNED), 0),
            IFNULL((SELECT MAX(c.AppApprovalCount) FROM MaxApprovalCount c
                    WHERE c.InstitutionCode = AssInstitutionCode AND c.AppApprovalCode = 'ASSESSMENT'), 1));
        SET reposId = (SELECT MAX(a.AssReposID) FROM AssessRepository a
                       WHERE a.AgentID = AssAgentID AND a.TaxYearID = AssTaxYearID AND a.MinID = AssMinID AND a.IsDeleted = 0);
        START TRANSACTION;
        IF reposId IS NULL THEN
            INSERT INTO AssessRepository (TaxYearID, TaxYear, AgentID, AgentUTIN, AgentName, PhoneNO, Email, RevLocAddress,
                AsstLocation, MinID, MinistryCode, InstitutionCode, MerchantCode, AssessmentType, SignatureSettings,
                IsApproved, MaxApprovedCount, MaxAppConstant, ApprovalCount, Createdby, CreatedByID)
            SELECT AssTaxYearID, AssTaxYear, AssAgentID, AgentUTIN, AgentName, PhoneNO, Email, RevLocAddress,
                AsstLocation, AssMinID, m.MinistryCode, AssInstitutionCode, MerchantCode, 'AnnualAsst',
                NULLIF(GetSignatureSettings, 0), 0, maxCount, maxCount, 0, AssCreatedby, AssCreatedByID
            FROM (SELECT 1 AS one) d LEFT JOIN Ministry m ON m.MinID = AssMinID;
            SET reposId = LAST_INSERT_ID();
            SET refNo = CONCAT(LEFT(IFNULL(MerchantCode, ''), 2), RIGHT(IFNULL(AssTaxYear, ''), 2), IF(reposId < 1000000, LPAD(reposId, 6, '0'), reposId));
            UPDATE AssessRepository a SET a.AssReposRefNo = refNo, a.ParentRefNo = refNo WHERE a.AssReposID = reposId;
        ELSE
            SET refNo = (SELECT a.AssReposRefNo FROM AssessRepository a WHERE a.AssReposID = reposId);
        END IF;
        SET lastLine = (SELECT COUNT(*) FROM PayerAssessDetails d WHERE d.AssReposID = reposId);

        INSERT INTO PayerAssessDetails (AssReposID, AssReposRefNo, AgentID, AgentUTIN, FinalUTIN, AgentName, PhoneNO,
            Email, RevPayerID, RevenueID, RevenueName, RevenueCode, Alias, RevdespID, CategoryID, CategoryName,
            CategTypeID, CategoryType, LocationID, LocationName, RevLocID, RevLocAddress, RevenueRefNo, Quantity,
            Amount, UnpaidLiabilities, Total_Liabilities, AmountPaid, OutStandingLiabilities, TaxYearID, TaxYear,
            MinID, InstitutionCode, MerchantCode, SignatureSettings, IsApproved, MaxApprovedCount, ApprovalCount,
            IsNewRecord, Createdby, CreatedByID)
        SELECT reposId, refNo, AssAgentID, AgentUTIN, AgentUTIN, AgentName, PhoneNO, Email, j.RevPayerID, j.RevenueID,
            IFNULL(j.RevenueName, rps.RevenueName), rn.RevenueCode, j.AliasName, IFNULL(rps.RevdespID, j.RevdespID),
            rps.CategoryID, rps.CategoryName, rps.CategTypeID, rps.CategoryType, rps.LocationID,
            COALESCE(loc.LocationName, rps.Location), rps.RevLocID, IFNULL(rps.RevLocAddress, RevLocAddress),
            CONCAT(refNo, IF(lastLine + j.k < 100, LPAD(lastLine + j.k, 2, '0'), lastLine + j.k)), IFNULL(rps.Quantity, 1),
            IFNULL(j.Amount, 0), IFNULL(j.Unpaid, 0), IFNULL(j.Amount, 0) + IFNULL(j.Unpaid, 0), 0,
            IFNULL(j.Amount, 0) + IFNULL(j.Unpaid, 0), AssTaxYearID, AssTaxYear, AssMinID, AssInstitutionCode, MerchantCode,
            NULLIF(GetSignatureSettings, 0), 0, maxCount, 0, 1, AssCreatedby, AssCreatedByID
        FROM (SELECT t.*, ROW_NUMBER() OVER (ORDER BY t.n) AS k
              FROM JSON_TABLE(AssResposDetailType_Temp, '$[*]' COLUMNS (
                    n FOR ORDINALITY,
                    RevenueID INT PATH '$[0]',
                    RevdespID INT PATH '$[1]',
                    RevPayerID BIGINT PATH '$[2]',
                    RevenueName VARCHAR(200) PATH '$[3]',
                    AliasName VARCHAR(200) PATH '$[4]',
                    Amount DECIMAL(18,2) PATH '$[5]',
                    Unpaid DECIMAL(18,2) PATH '$[6]')) t
              WHERE NOT EXISTS (SELECT 1 FROM PayerAssessDetails d
                                WHERE d.AssReposID = reposId AND d.RevPayerID = t.RevPayerID AND d.IsDeleted = 0)) j
        LEFT JOIN RevenuePayerSetup rps ON rps.RevPayerID = j.RevPayerID
        LEFT JOIN RevenueName rn ON rn.RevenueID = j.RevenueID
        LEFT JOIN RevenueLocation loc ON loc.LocationID = rps.LocationID
        ORDER BY j.k;

        UPDATE AssessRepository a
        JOIN (SELECT IFNULL(SUM(d.Amount), 0) AS amt, IFNULL(SUM(d.UnpaidLiabilities), 0) AS unpaid,
                     IFNULL(MIN(d.IsNonAnnual), 0) AS nonAnnual
              FROM PayerAssessDetails d WHERE d.AssReposID = reposId AND d.IsDeleted = 0) t
        SET a.TotalAmount = t.amt, a.UnpaidLiabilities = t.unpaid, a.Total = t.amt + t.unpaid,
            a.IsNonAnnual = t.nonAnnual, a.AssessmentType = IF(t.nonAnnual, 'NonAsst', 'AnnualAsst'),
            a.IsApproved = 0, a.ApprovalCount = 0, a.MaxApprovedCount = maxCount,
            a.LastModifiedBy = AssCreatedby, a.DateLastmodified = NOW()
        WHERE a.AssReposID = reposId;
        COMMIT;
        SET ErrID = 0, ErrMsg = CONCAT('Payer assessment ', refNo, ' now includes the added setups and awaits approval.');
    END IF;
END
