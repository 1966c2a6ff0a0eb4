-- Payers of the agency already set up, to add setups to (~/AdditionalPayerSetup); AgentUtin, when given (the payer
-- picked on ~/CreatePayer), narrows the list to that payer.
CREATE OR REPLACE PROCEDURE usp_BindPayerForSetUpOnly(IN InstitutionCode INT, IN MinID INT, IN AgentUtin VARCHAR(50))
BEGIN
    SELECT mp.AgentID, MAX(mp.AgentName) AS AgentName, MAX(mp.AgentUTIN) AS AgentUTIN
    FROM MappedPayer mp
    WHERE mp.IsDeleted = 0 AND mp.MinID = MinID AND mp.InstitutionCode = InstitutionCode
      AND (AgentUtin IS NULL OR mp.AgentUTIN = AgentUtin)
      AND EXISTS (SELECT 1 FROM RevenuePayerSetup rps WHERE rps.AgentID = mp.AgentID AND rps.MinID = MinID AND rps.IsDeleted = 0)
    GROUP BY mp.AgentID
    ORDER BY AgentName;
END
