-- The payers with an approved live assessment by the agency in the tax year (RevisedPayerAssmt).
CREATE OR REPLACE PROCEDURE usp_RevisedPayerAssmt_List(IN InstitutionCode INT, IN MinID INT, IN TaxYearID INT)
BEGIN
    SELECT a.AgentID, MAX(a.AgentUTIN) AS AgentUTIN, MAX(a.AgentName) AS AgentName
    FROM AssessRepository a
    WHERE a.InstitutionCode = InstitutionCode AND a.MinID = MinID AND a.TaxYearID = TaxYearID
      AND a.IsApproved = 1 AND a.IsDeleted = 0
    GROUP BY a.AgentID
    ORDER BY AgentName;
END
