CREATE OR REPLACE PROCEDURE `InsertIntoPayerMdaAppearance&CategoryMdaReqMapping`(IN PayerUtin VARCHAR(50),
    IN InstitutionCode BIGINT, IN BusinessTypeId INT, IN SentCreatedBy VARCHAR(100), IN SentCreatedById BIGINT,
    OUT ErrMsg VARCHAR(100), OUT ErrId INT)
BEGIN
    -- A localized payer whose business type is mapped to agencies (LocalizedPayer): the agencies it is expected to
    -- be assessed by (PayerMdaAppearance, once each) and that its business type was mapped. ErrId > 0: done.
    INSERT INTO PayerMdaAppearance (AgentUTIN, MinID, BusinessTypeId, InstitutionCode, IsMapped, Createdby, CreatedByID)
    SELECT DISTINCT PayerUtin, c.MinID, BusinessTypeId, InstitutionCode, 1, SentCreatedBy, SentCreatedById
    FROM CategoryDetailsMap c
    WHERE c.BusinessTypeId = BusinessTypeId AND c.InstitutionCode = InstitutionCode AND c.IsDeleted = 0
      AND NOT EXISTS (SELECT 1 FROM PayerMdaAppearance a
                      WHERE a.AgentUTIN = PayerUtin AND a.MinID = c.MinID AND a.IsDeleted = 0);
    INSERT INTO CategoryMdaReqMapping (AgentUTIN, BusinessTypeId, InstitutionCode, IsMapped, Createdby, CreatedByID)
    VALUES (PayerUtin, BusinessTypeId, InstitutionCode, 1, SentCreatedBy, SentCreatedById);
    SET ErrId = 1, ErrMsg = 'Payer appearance recorded.';
END
