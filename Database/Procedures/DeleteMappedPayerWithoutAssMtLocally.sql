CREATE OR REPLACE PROCEDURE DeleteMappedPayerWithoutAssMtLocally(IN AgentUtin VARCHAR(50), IN InstitutionCode INT,
    IN ModifiedBy VARCHAR(100), OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    -- Delists a payer no agency has assessed (ViewAbsorbPayer, the board's clean-up): its mappings and its setups
    -- in the institution end. ErrID > 0: done.
    DECLARE nMapped INT;
    UPDATE MappedPayer mp SET mp.IsDeleted = 1, mp.DeletedBy = ModifiedBy, mp.DateDeleted = NOW()
    WHERE mp.AgentUTIN = AgentUtin AND mp.InstitutionCode = InstitutionCode AND mp.IsDeleted = 0;
    SET nMapped = ROW_COUNT();
    UPDATE RevenuePayerSetup rps
    SET rps.IsDeleted = 1, rps.IsApproved = 0, rps.Action = 'Deleted', rps.LastModifiedBy = ModifiedBy,
        rps.LastDateModified = NOW()
    WHERE rps.AgentUTIN = AgentUtin AND rps.InstitutionCode = InstitutionCode AND rps.IsDeleted = 0;
    IF nMapped > 0 THEN
        SET ErrID = 1, ErrMsg = 'Payer record delisted successfully.';
    ELSE
        SET ErrID = 0, ErrMsg = 'Payer is not mapped here, nothing was delisted.';
    END IF;
END
