-- After the board approves a reversal (PayerAssmtReversalHarmApp): the payer is taken off the agency's mapped payers
-- here (then online, ServiceScheduler.DeleteEditedPayerOnlineByMinId). ErrID 1: removed; 0: it was not mapped.
CREATE OR REPLACE PROCEDURE DeleteMappedPayerLocallyByMinId(IN AgentUtin VARCHAR(50), IN InstitutionCode INT, IN MinId INT,
    IN DeletedBy VARCHAR(100), OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    UPDATE MappedPayer mp
    SET mp.IsDeleted = 1, mp.DeletedBy = DeletedBy, mp.DateDeleted = NOW()
    WHERE mp.AgentUTIN = AgentUtin AND mp.InstitutionCode = InstitutionCode AND mp.MinID = MinId AND mp.IsDeleted = 0;
    IF ROW_COUNT() > 0 THEN
        SET ErrID = 1, ErrMsg = CONCAT('Payer ', AgentUtin, ' removed from the agency''s payers');
    ELSE
        SET ErrID = 0, ErrMsg = CONCAT('Payer ', IFNULL(AgentUtin, ''), ' was not mapped to the agency');
    END IF;
END
