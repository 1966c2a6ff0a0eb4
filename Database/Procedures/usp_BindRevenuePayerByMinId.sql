CREATE OR REPLACE PROCEDURE usp_BindRevenuePayerByMinId(IN MinID INT)
BEGIN
    -- The payers an agency has live setups for (SetupPayerForAssemt, RevenuePayerSetupCleanUp).
    SELECT rps.AgentID, MAX(rps.AgentName) AS AgentName, MAX(rps.AgentUTIN) AS AgentUTIN
    FROM RevenuePayerSetup rps
    WHERE rps.MinID = MinID AND rps.IsDeleted = 0
    GROUP BY rps.AgentID
    ORDER BY AgentName;
END
