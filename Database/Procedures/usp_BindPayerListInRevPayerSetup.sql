CREATE OR REPLACE PROCEDURE usp_BindPayerListInRevPayerSetup(IN MinID INT)
BEGIN
    -- Payers with approved live setups in the agency that are not disabled yet (DisablePayerForAss).
    SELECT rps.AgentID, MAX(rps.AgentName) AS AgentName
    FROM RevenuePayerSetup rps
    WHERE rps.MinID = MinID AND rps.IsApproved = 1 AND rps.IsDeleted = 0 AND rps.Disabled = 0
    GROUP BY rps.AgentID
    ORDER BY AgentName;
END
