-- The payers set up for an agency's revenues (live setups), for the payer list of ~/PayerRates.
CREATE OR REPLACE PROCEDURE usp_BindHarmPayaRateListGen(IN MinID INT, IN InstitutionCode INT)
BEGIN
    SELECT p.AgentID, MAX(p.AgentName) AS AgentName, MAX(p.AgentUTIN) AS AgentUTIN
    FROM RevenuePayerSetup p
    WHERE p.IsDeleted = 0 AND p.MinID = MinID AND p.InstitutionCode = InstitutionCode
    GROUP BY p.AgentID
    ORDER BY MAX(p.AgentName);
END
