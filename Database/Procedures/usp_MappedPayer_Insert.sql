CREATE OR REPLACE PROCEDURE usp_MappedPayer_Insert(IN AgentID VARCHAR(50), IN AgentName VARCHAR(200), IN AgentUtin VARCHAR(50),
    IN LgaID BIGINT, IN Email VARCHAR(200), IN PhoneNO VARCHAR(50), IN PresentAddress VARCHAR(500),
    IN InstitutionCode VARCHAR(50), IN MinID VARCHAR(50), IN Coybustypecode VARCHAR(50), IN BusinessTypeId BIGINT,
    IN Mappedby VARCHAR(100), IN MappedbyID VARCHAR(50), OUT ErrMsg VARCHAR(1000), OUT ErrID VARCHAR(50))
BEGIN
    -- Takes a payer on for an agency (LocalizedPayer, MappedPayer, RegReturnUrl; MappedPayerServices.MappedPayer_InsertOrUpdate).
    -- A payer the state does not hold yet (one just registered or fetched from the registry) is kept in Payer.
    -- A payer the agency already has keeps its mapping, with the details given. ErrID 0: done. A new or edited
    -- mapping is sent online by ServiceScheduler.PushSelectMappedPayerOnline.
    DECLARE existing INT;
    IF NULLIF(TRIM(AgentUtin), '') IS NULL OR NULLIF(TRIM(AgentName), '') IS NULL THEN
        SET ErrID = '-1', ErrMsg = 'The payer''s UTIN and name are required.';
    ELSE
        INSERT INTO Payer (AgentID, AgentUTIN, AgentName, PresentAddress, PhoneNO, Email, LgaID, Coybustypecode,
            InstitutionCode, InstitutionName, MerchantCode)
        SELECT AgentID, AgentUtin, TRIM(AgentName), PresentAddress, PhoneNO, Email, LgaID, Coybustypecode,
            InstitutionCode, i.StateName, i.StateID
        FROM (SELECT 1) one LEFT JOIN Institution i ON i.InstitutionCode = InstitutionCode
        WHERE NOT EXISTS (SELECT 1 FROM Payer p
                          WHERE p.AgentUTIN = AgentUtin AND p.InstitutionCode = InstitutionCode AND p.IsDeleted = 0);
        SELECT MAX(mp.MappedPayaID) INTO existing FROM MappedPayer mp
        WHERE mp.AgentUTIN = AgentUtin AND mp.MinID = MinID AND mp.InstitutionCode = InstitutionCode AND mp.IsDeleted = 0;
        IF existing IS NULL THEN
            INSERT INTO MappedPayer (AgentID, AgentUTIN, AgentName, PresentAddress, PhoneNO, Email, LgaID, Coybustypecode,
                BusinessTypeId, MinID, InstitutionCode, MerchantCode, Mappedby, MappedbyID)
            SELECT AgentID, AgentUtin, TRIM(AgentName), PresentAddress, PhoneNO, Email, LgaID, Coybustypecode, BusinessTypeId,
                MinID, InstitutionCode, i.StateID, Mappedby, MappedbyID
            FROM (SELECT 1) one LEFT JOIN Institution i ON i.InstitutionCode = InstitutionCode;
            SET ErrID = '0', ErrMsg = 'Payer mapped successfully.';
        ELSE
            UPDATE MappedPayer mp
            SET mp.AgentName = TRIM(AgentName), mp.PresentAddress = IFNULL(PresentAddress, mp.PresentAddress),
                mp.PhoneNO = IFNULL(PhoneNO, mp.PhoneNO), mp.Email = IFNULL(Email, mp.Email), mp.LgaID = IFNULL(LgaID, mp.LgaID),
                mp.BusinessTypeId = IFNULL(BusinessTypeId, mp.BusinessTypeId), mp.ModifiedBy = Mappedby, mp.DateModified = NOW()
            WHERE mp.MappedPayaID = existing;
            SET ErrID = '0', ErrMsg = 'Payer is already mapped to the agency; its details were updated.';
        END IF;
    END IF;
END
