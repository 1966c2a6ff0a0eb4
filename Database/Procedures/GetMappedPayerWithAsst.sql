CREATE OR REPLACE PROCEDURE GetMappedPayerWithAsst(IN AgentUtin VARCHAR(50), IN InstitutionCode INT,
    OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    DECLARE nAssessed INT;
    -- A mapped payer's agencies and its live assessments (ViewAbsorbPayer's delist check). ErrID: the number of
    -- live assessments.
    SELECT mp.MappedPayaID, mp.AgentID, mp.AgentUTIN, mp.AgentName, mp.MinID, m.MinName
    FROM MappedPayer mp JOIN Ministry m ON m.MinID = mp.MinID
    WHERE mp.AgentUTIN = AgentUtin AND mp.InstitutionCode = InstitutionCode AND mp.IsDeleted = 0;
    SELECT a.AssReposID, a.AssReposRefNo, a.TaxYear, a.MinID, a.Total, a.IsApproved, a.ReversalRequest
    FROM AssessRepository a
    WHERE a.AgentUTIN = AgentUtin AND a.InstitutionCode = InstitutionCode AND a.IsDeleted = 0 AND a.IsReversed = 0;
    SET nAssessed = FOUND_ROWS();
    SET ErrID = nAssessed,
        ErrMsg = IF(nAssessed > 0, 'The payer has assessments; their reversal must be requested first.', 'The payer has no assessment.');
END
