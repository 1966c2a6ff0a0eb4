CREATE OR REPLACE PROCEDURE Edit_UpdatePayerNameLocally(IN InstitutionCode INT, IN AgentUTIN VARCHAR(50),
    IN AgentName VARCHAR(200), IN CreatedBy VARCHAR(100), IN MerchantCode VARCHAR(50), IN PayerAddress VARCHAR(500),
    IN PhoneNO VARCHAR(50), IN Email VARCHAR(200), IN Salutation VARCHAR(50), IN LgaID VARCHAR(50),
    OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    -- Corrects a payer's name and contact here, not at the central registry (EditUpdatePayerDetails): the
    -- registered payer, its agency mappings (sent online again, DateModified), its setups and its live
    -- assessments. A blank name keeps the old one; an LgaID that is not a number (no selection) keeps the old one.
    DECLARE lga INT DEFAULT IF(LgaID REGEXP '^[0-9]+$', CAST(LgaID AS UNSIGNED), NULL);
    DECLARE newName VARCHAR(200) DEFAULT NULLIF(TRIM(AgentName), '');
    IF NOT EXISTS (SELECT 1 FROM Payer p WHERE p.AgentUTIN = AgentUTIN AND p.InstitutionCode = InstitutionCode AND p.IsDeleted = 0)
       AND NOT EXISTS (SELECT 1 FROM MappedPayer mp WHERE mp.AgentUTIN = AgentUTIN AND mp.InstitutionCode = InstitutionCode AND mp.IsDeleted = 0) THEN
        SET ErrID = 0, ErrMsg = 'Payer not found, please check the UTIN.';
    ELSE
        UPDATE Payer p
        SET p.AgentName = IFNULL(newName, p.AgentName), p.Salutation = Salutation, p.PresentAddress = PayerAddress,
            p.PhoneNO = PhoneNO, p.Email = Email, p.LgaID = IFNULL(lga, p.LgaID),
            p.MerchantCode = IFNULL(NULLIF(MerchantCode, ''), p.MerchantCode)
        WHERE p.AgentUTIN = AgentUTIN AND p.InstitutionCode = InstitutionCode AND p.IsDeleted = 0;
        UPDATE MappedPayer mp
        SET mp.AgentName = IFNULL(newName, mp.AgentName), mp.Salutation = Salutation, mp.PresentAddress = PayerAddress,
            mp.PhoneNO = PhoneNO, mp.Email = Email, mp.LgaID = IFNULL(lga, mp.LgaID),
            mp.MerchantCode = IFNULL(NULLIF(MerchantCode, ''), mp.MerchantCode),
            mp.ModifiedBy = CreatedBy, mp.DateModified = NOW()
        WHERE mp.AgentUTIN = AgentUTIN AND mp.InstitutionCode = InstitutionCode AND mp.IsDeleted = 0;
        UPDATE RevenuePayerSetup rps
        SET rps.AgentName = IFNULL(newName, rps.AgentName), rps.PhoneNO = PhoneNO, rps.Email = Email
        WHERE rps.AgentUTIN = AgentUTIN AND rps.InstitutionCode = InstitutionCode;
        UPDATE AssessRepository a
        SET a.AgentName = IFNULL(newName, a.AgentName), a.Salutation = Salutation, a.PhoneNO = PhoneNO, a.Email = Email
        WHERE a.AgentUTIN = AgentUTIN AND a.InstitutionCode = InstitutionCode AND a.IsDeleted = 0;
        UPDATE PayerAssessDetails d
        SET d.AgentName = IFNULL(newName, d.AgentName), d.Salutation = Salutation, d.PhoneNO = PhoneNO, d.Email = Email
        WHERE d.AgentUTIN = AgentUTIN AND d.InstitutionCode = InstitutionCode AND d.IsDeleted = 0;
        SET ErrID = 1, ErrMsg = 'Payer details updated successfully.';
    END IF;
END
