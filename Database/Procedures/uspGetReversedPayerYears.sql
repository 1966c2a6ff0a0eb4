-- ReAssessPayer: the tax years, latest first, in which the payer's assessment by the agency was reversed and not
-- raised again; the page charges an annual fee once more for each of them.
CREATE OR REPLACE PROCEDURE uspGetReversedPayerYears(IN MinID INT, IN AgentID BIGINT)
BEGIN
    SELECT DISTINCT a.TaxYear
    FROM AssessRepository a
    WHERE a.AgentID = AgentID AND a.MinID = MinID AND a.IsReversed = 1
      AND NOT EXISTS (SELECT 1 FROM AssessRepository l
                      WHERE l.AgentID = a.AgentID AND l.MinID = a.MinID AND l.TaxYear = a.TaxYear AND l.IsDeleted = 0)
    ORDER BY a.TaxYear DESC;
END
