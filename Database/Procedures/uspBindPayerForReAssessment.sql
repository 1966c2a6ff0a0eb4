-- ReAssessPayer (PayerServices.ReAssessPayerListByInstitution): the agency's payers with a reversed assessment,
-- one row each.
CREATE OR REPLACE PROCEDURE uspBindPayerForReAssessment(IN InstitutionCode INT, IN MinID INT)
BEGIN
    SELECT a.AgentID, MAX(a.AgentName) AS AgentName, MAX(a.AgentUTIN) AS AgentUTIN
    FROM AssessRepository a
    WHERE a.MinID = MinID AND a.IsReversed = 1
      AND (InstitutionCode IS NULL OR a.InstitutionCode = InstitutionCode)
    GROUP BY a.AgentID
    ORDER BY MAX(a.AgentName);
END
