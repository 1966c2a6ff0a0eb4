CREATE OR REPLACE PROCEDURE SelectExistRevenuePayer(IN AgentID BIGINT, IN MinID INT)
BEGIN
    -- The payer picked on DisablePayerForAss, with its agency; its setups come from SelExistRevenuePayaDetails.
    SELECT rps.AgentID, MAX(rps.AgentUTIN) AS AgentUTIN, MAX(rps.AgentName) AS AgentName, MAX(m.MinName) AS MinName,
           COUNT(*) AS SetupCount
    FROM RevenuePayerSetup rps
    LEFT JOIN Ministry m ON m.MinID = rps.MinID
    WHERE rps.AgentID = AgentID AND rps.MinID = MinID AND rps.IsApproved = 1 AND rps.IsDeleted = 0 AND rps.Disabled = 0
    GROUP BY rps.AgentID;
END
