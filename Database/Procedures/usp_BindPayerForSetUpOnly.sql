-- Payers the agency has already set up, to add more setups to (~/AdditionalPayerSetup); AgentUtin, when
-- given (the payer chosen on ~/CreatePayer), narrows the list to that payer.
CREATE OR REPLACE PROCEDURE usp_BindPayerForSetUpOnly(IN InstitutionCode INT, IN MinID INT, IN AgentUtin VARCHAR(50))
BEGIN
    SELECT DISTINCT p.AgentID, p.AgentName, p.AgentUTIN
    FROM Payer p
    JOIN RevenuePayerSetup rps ON rps.AgentID = p.AgentID AND rps.MinID = MinID AND rps.IsDeleted = 0
    WHERE p.IsDeleted = 0 AND p.InstitutionCode = InstitutionCode
      AND (AgentUtin IS NULL OR p.AgentUTIN = AgentUtin)
    ORDER BY p.AgentName;
END
