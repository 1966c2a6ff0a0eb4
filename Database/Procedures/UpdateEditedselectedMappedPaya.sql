CREATE OR REPLACE PROCEDURE UpdateEditedselectedMappedPaya(IN AgentName VARCHAR(200), IN Salutation VARCHAR(50),
    IN AgentUtin VARCHAR(50), IN PhoneNO VARCHAR(50), IN PresentAddress VARCHAR(500), IN Email VARCHAR(200),
    IN LgaId BIGINT, IN ModifiedBy VARCHAR(100), IN InstitutionCode INT, IN MerchantCode VARCHAR(50),
    OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    -- Edits a mapped payer's details in every agency of the institution that has it (ViewAbsorbPayer); what is not
    -- sent (the list's own edit sends no local government) and an e-mail left empty stay. Edited mappings are sent
    -- online again (DateModified). ErrID > 0: done.
    IF NULLIF(TRIM(AgentName), '') IS NULL THEN
        SET ErrID = 0, ErrMsg = 'Record not updated please fill all entries';
    ELSE
        UPDATE MappedPayer mp
        SET mp.AgentName = TRIM(AgentName), mp.Salutation = IFNULL(Salutation, mp.Salutation),
            mp.PhoneNO = IFNULL(PhoneNO, mp.PhoneNO), mp.PresentAddress = IFNULL(PresentAddress, mp.PresentAddress),
            mp.Email = IFNULL(NULLIF(Email, ''), mp.Email), mp.LgaID = IFNULL(NULLIF(LgaId, 0), mp.LgaID),
            mp.MerchantCode = IFNULL(NULLIF(MerchantCode, ''), mp.MerchantCode),
            mp.ModifiedBy = ModifiedBy, mp.DateModified = NOW()
        WHERE mp.AgentUTIN = AgentUtin AND mp.InstitutionCode = InstitutionCode AND mp.IsDeleted = 0;
        IF ROW_COUNT() > 0 THEN
            SET ErrID = 1, ErrMsg = 'Payer record updated successfully.';
        ELSE
            SET ErrID = 0, ErrMsg = 'Payer not found, nothing was updated.';
        END IF;
    END IF;
END
