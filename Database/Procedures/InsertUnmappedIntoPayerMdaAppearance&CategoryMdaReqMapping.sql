CREATE OR REPLACE PROCEDURE `InsertUnmappedIntoPayerMdaAppearance&CategoryMdaReqMapping`(IN PayerUtin VARCHAR(50),
    IN InstitutionCode BIGINT, IN BusinessTypeId INT, IN SentCreatedBy VARCHAR(100), IN SentCreatedById BIGINT,
    OUT ErrMsg VARCHAR(100), OUT ErrId INT)
BEGIN
    -- A localized payer whose business type is mapped to no agency (LocalizedPayer): recorded so that the mapping can
    -- be made later. ErrId > 0: done.
    INSERT INTO CategoryMdaReqMapping (AgentUTIN, BusinessTypeId, InstitutionCode, IsMapped, Createdby, CreatedByID)
    VALUES (PayerUtin, BusinessTypeId, InstitutionCode, 0, SentCreatedBy, SentCreatedById);
    SET ErrId = 1, ErrMsg = 'Payer recorded without an agency mapping.';
END
