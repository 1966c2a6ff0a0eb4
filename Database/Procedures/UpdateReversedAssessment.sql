-- FreshAssessment, after it raised the payer's assessment for the tax year: the payer's reversed assessments by the
-- agency in that year are now replaced; they are marked as modified now. ErrID is how many there were (0: none),
-- ErrMsg says so.
CREATE OR REPLACE PROCEDURE UpdateReversedAssessment(IN AgentUTIN VARCHAR(50), IN MinID INT, IN InstitutionCode INT,
    IN TaxYearID INT, OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    UPDATE AssessRepository a
    SET a.DateLastmodified = NOW()
    WHERE a.AgentUTIN = AgentUTIN AND a.MinID = MinID AND a.InstitutionCode = InstitutionCode
      AND a.TaxYearID = TaxYearID AND a.IsReversed = 1;
    SET ErrID = ROW_COUNT();
    SET ErrMsg = IF(ErrID > 0, CONCAT(ErrID, ' reversed assessment(s) of the payer replaced.'),
                    'The payer had no reversed assessment in the tax year.');
END
