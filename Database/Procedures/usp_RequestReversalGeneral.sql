CREATE OR REPLACE PROCEDURE usp_RequestReversalGeneral(IN AgentUtin VARCHAR(50), IN InstitutionCode INT,
    IN Createdby VARCHAR(100), IN ReversalComment VARCHAR(500), OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    -- A payer to be delisted that has live assessments (ViewAbsorbPayer, the board's clean-up): the reversal of each
    -- of them is requested, for the reversal approval. ErrID > 0: requested.
    DECLARE nRequested INT;
    UPDATE AssessRepository a
    SET a.ReversalRequest = 1, a.ReversalComment = ReversalComment, a.LastModifiedBy = Createdby, a.DateLastmodified = NOW()
    WHERE a.AgentUTIN = AgentUtin AND a.InstitutionCode = InstitutionCode AND a.IsDeleted = 0 AND a.IsReversed = 0
      AND a.ReversalRequest = 0;
    SET nRequested = ROW_COUNT();
    UPDATE PayerAssessDetails d
    SET d.ReversalRequest = 1, d.ReversalComment = ReversalComment, d.LastModifiedBy = Createdby, d.DateLastmodified = NOW()
    WHERE d.AgentUTIN = AgentUtin AND d.InstitutionCode = InstitutionCode AND d.IsDeleted = 0 AND d.IsReversed = 0
      AND d.ReversalRequest = 0;
    IF nRequested > 0 THEN
        SET ErrID = 1, ErrMsg = CONCAT('Reversal of the payer''s ', nRequested, ' assessment(s) requested, awaiting approval.');
    ELSE
        SET ErrID = 0, ErrMsg = 'The payer has no assessment to reverse, or their reversal is already requested.';
    END IF;
END
