-- RegisterAssessment and RegisterAddendumAssessment (DaAssessRepository.AssessRepository_ManualBulkInsert): raises an
-- assessment typed in by hand. One AssessRepository header, awaiting approval, and one PayerAssessDetails item per row
-- of the table-valued parameter. RegisterAssessment sends rows of (RevenueID, RevenueName, AliasName, Amount,
-- RefIdentity, CategoryName, CategoryType), RegisterAddendumAssessment rows with UnpaidLiabilities after Amount; the
-- row's width tells them apart. RefIdentity is the item's reference (the page makes it); an item without one gets
-- the header's reference and its line number. The header's reference is made as usp_AssResposDetails_Insert makes
-- it; its unpaid liabilities are the items' and Total = TotalAmount + UnpaidLiabilities; it is non-annual as
-- usp_AssResposDetails_Insert works it out. ErrID 0 (success) with the reference in ErrMsg, or -1 with the reason.
CREATE OR REPLACE PROCEDURE usp_AssResposDetails_InsertManualBulk(IN AssTaxYearID VARCHAR(50),
    IN GetSignatureSettings VARCHAR(50), IN AssTaxYear VARCHAR(50), IN `Date` VARCHAR(50), IN AssAgentID VARCHAR(50),
    IN AgentUTIN VARCHAR(50), IN AgentName VARCHAR(200), IN AssTotal DECIMAL(18,2), IN AssMinID VARCHAR(50),
    IN AssCreatedby VARCHAR(100), IN AssCreatedByID VARCHAR(50), IN AssMaxAppConstant VARCHAR(50),
    IN AssInstitutionCode VARCHAR(50), IN SecondMinID VARCHAR(50), IN ThirdMinID VARCHAR(50),
    IN SecondCreatedby VARCHAR(100), IN SecondCreatedByID VARCHAR(50), IN TotalAmount DECIMAL(18,2),
    IN DebtAgentID VARCHAR(50), IN RevLocAddress VARCHAR(500), IN AsstLocation VARCHAR(200), IN MerchantCode VARCHAR(50),
    OUT ErrMsg VARCHAR(1000), OUT ErrID INT, IN ManualAssResposDetailsType_Temp LONGTEXT)
BEGIN
    DECLARE newId BIGINT;
    DECLARE refNo VARCHAR(50);
    DECLARE maxCount INT;
    DECLARE wide INT;
    DECLARE EXIT HANDLER FOR SQLEXCEPTION
    BEGIN
        ROLLBACK;
        GET DIAGNOSTICS CONDITION 1 ErrMsg = MESSAGE_TEXT;
        SET ErrID = -1;
    END;

    IF IFNULL(JSON_LENGTH(ManualAssResposDetailsType_Temp), 0) = 0 THEN
        SET ErrID = -1, ErrMsg = 'No revenue item to assess.';
    ELSE
        SET wide = JSON_LENGTH(ManualAssResposDetailsType_Temp, '$[0]');
        SET maxCount = IFNULL(NULLIF(CAST(AssMaxAppConstant AS SIGNED), 0),
            IFNULL((SELECT MAX(c.AppApprovalCount) FROM MaxApprovalCount c
                    WHERE c.InstitutionCode = AssInstitutionCode AND c.AppApprovalCode = 'ASSESSMENT'), 1));
        START TRANSACTION;
        INSERT INTO AssessRepository (TaxYearID, TaxYear, AgentID, AgentUTIN, AgentName, PhoneNO, Email, RevLocAddress,
            AsstLocation, MinID, MinistryCode, InstitutionCode, MerchantCode, TotalAmount, UnpaidLiabilities, Total,
            AssessmentType, SignatureSettings, IsApproved, MaxApprovedCount, MaxAppConstant, ApprovalCount,
            Createdby, CreatedByID)
        SELECT AssTaxYearID, AssTaxYear, AssAgentID, AgentUTIN, AgentName, mp.PhoneNO, mp.Email, RevLocAddress,
            AsstLocation, AssMinID, m.MinistryCode, AssInstitutionCode, MerchantCode, IFNULL(TotalAmount, 0), 0,
            IFNULL(TotalAmount, 0), 'AnnualAsst', NULLIF(CAST(GetSignatureSettings AS SIGNED), 0), 0,
            maxCount, maxCount, 0, AssCreatedby, AssCreatedByID
        FROM (SELECT 1 AS one) d
        LEFT JOIN Ministry m ON m.MinID = AssMinID
        LEFT JOIN MappedPayer mp ON mp.MappedPayaID = (SELECT MAX(x.MappedPayaID) FROM MappedPayer x
                                                       WHERE x.AgentID = AssAgentID AND x.MinID = AssMinID);
        SET newId = LAST_INSERT_ID();
        SET refNo = CONCAT(LEFT(IFNULL(MerchantCode, ''), 2), RIGHT(IFNULL(AssTaxYear, ''), 2), IF(newId < 1000000, LPAD(newId, 6, '0'), newId));

        INSERT INTO PayerAssessDetails (AssReposID, AssReposRefNo, AgentID, AgentUTIN, FinalUTIN, AgentName, PhoneNO,
            Email, RevenueID, RevenueName, RevenueCode, Alias, CategoryName, CategoryType, RevLocAddress, RevenueRefNo,
            Quantity, Amount, UnpaidLiabilities, Total_Liabilities, AmountPaid, OutStandingLiabilities, TaxYearID,
            TaxYear, MinID, InstitutionCode, MerchantCode, SignatureSettings, IsApproved, MaxApprovedCount,
            ApprovalCount, Createdby, CreatedByID)
        SELECT newId, refNo, a.AgentID, a.AgentUTIN, a.AgentUTIN, a.AgentName, a.PhoneNO, a.Email, r.RevenueID,
            IFNULL(r.RevenueName, rn.RevenueName), rn.RevenueCode, r.AliasName, r.CategoryName, r.CategoryType,
            a.RevLocAddress, IFNULL(NULLIF(r.RefIdentity, ''), CONCAT(refNo, IF(r.n < 100, LPAD(r.n, 2, '0'), r.n))), 1, r.Amount, r.Unpaid,
            r.Amount + r.Unpaid, 0, r.Amount + r.Unpaid, a.TaxYearID, a.TaxYear, a.MinID, a.InstitutionCode,
            a.MerchantCode, a.SignatureSettings, 0, maxCount, 0, a.Createdby, a.CreatedByID
        FROM (SELECT j.n, j.RevenueID, j.RevenueName, j.AliasName, IFNULL(CAST(j.p3 AS DECIMAL(18,2)), 0) AS Amount,
                     IF(wide >= 8, IFNULL(CAST(j.p4 AS DECIMAL(18,2)), 0), 0) AS Unpaid,
                     IF(wide >= 8, j.p5, j.p4) AS RefIdentity,
                     IF(wide >= 8, j.p6, j.p5) AS CategoryName,
                     IF(wide >= 8, j.p7, j.p6) AS CategoryType
              FROM JSON_TABLE(ManualAssResposDetailsType_Temp, '$[*]' COLUMNS (
                      n FOR ORDINALITY,
                      RevenueID INT PATH '$[0]',
                      RevenueName VARCHAR(200) PATH '$[1]',
                      AliasName VARCHAR(200) PATH '$[2]',
                      p3 VARCHAR(50) PATH '$[3]',
                      p4 VARCHAR(200) PATH '$[4]',
                      p5 VARCHAR(200) PATH '$[5]',
                      p6 VARCHAR(200) PATH '$[6]',
                      p7 VARCHAR(200) PATH '$[7]')) j) r
        JOIN AssessRepository a ON a.AssReposID = newId
        LEFT JOIN RevenueName rn ON rn.RevenueID = r.RevenueID
        ORDER BY r.n;

        UPDATE AssessRepository a
        SET a.AssReposRefNo = refNo, a.ParentRefNo = refNo,
            a.UnpaidLiabilities = (SELECT IFNULL(SUM(d.UnpaidLiabilities), 0) FROM PayerAssessDetails d WHERE d.AssReposID = newId),
            a.Total = a.TotalAmount + (SELECT IFNULL(SUM(d.UnpaidLiabilities), 0) FROM PayerAssessDetails d WHERE d.AssReposID = newId),
            a.IsNonAnnual = (SELECT IFNULL(MIN(d.IsNonAnnual), 0) FROM PayerAssessDetails d WHERE d.AssReposID = newId),
            a.AssessmentType = IF(a.IsNonAnnual, 'NonAsst', 'AnnualAsst')
        WHERE a.AssReposID = newId;
        COMMIT;
        SET ErrID = 0, ErrMsg = CONCAT('Payer assessed successfully; assessment ', refNo, ' awaits approval.');
    END IF;
END
