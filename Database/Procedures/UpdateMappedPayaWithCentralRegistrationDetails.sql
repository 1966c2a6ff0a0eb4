CREATE OR REPLACE PROCEDURE UpdateMappedPayaWithCentralRegistrationDetails(IN AgentName VARCHAR(200), IN AgentUtin VARCHAR(50),
    IN PayerAddress VARCHAR(500), IN Email VARCHAR(200), IN BusinessClassId BIGINT, IN ModifiedBy VARCHAR(100),
    IN InstitutionCode INT, IN MerchantCode VARCHAR(50), OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    -- A mapped payer takes the name, address, e-mail and business type the central registry holds (ViewAbsorbPayer),
    -- in every agency of the institution; sent online again (DateModified). ErrID > 0: done.
    UPDATE MappedPayer mp
    SET mp.AgentName = AgentName, mp.PresentAddress = PayerAddress, mp.Email = Email,
        mp.BusinessClassId = IFNULL(NULLIF(BusinessClassId, 0), mp.BusinessClassId),
        mp.MerchantCode = IFNULL(NULLIF(MerchantCode, ''), mp.MerchantCode), mp.ModifiedBy = ModifiedBy, mp.DateModified = NOW()
    WHERE mp.AgentUTIN = AgentUtin AND mp.InstitutionCode = InstitutionCode AND mp.IsDeleted = 0;
    IF ROW_COUNT() > 0 THEN
        SET ErrID = 1, ErrMsg = 'Payer updated with the central registration details.';
    ELSE
        SET ErrID = 0, ErrMsg = 'Payer is not mapped here, nothing was updated.';
    END IF;
END
