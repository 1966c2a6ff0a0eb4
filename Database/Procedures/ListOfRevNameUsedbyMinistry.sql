-- The revenue heads of an agency (MinCode = its MinID) that are in use: payers are set up on them. With the
-- number of payers and of live payer setups on each.
CREATE OR REPLACE PROCEDURE ListOfRevNameUsedbyMinistry(IN MinCode INT)
BEGIN
    SELECT rn.RevenueID, rn.RevenueName, rn.RevenueCode, m.MinID, m.MinName,
           COUNT(DISTINCT p.AgentID) AS PayerCount, COUNT(*) AS SetupCount
    FROM RevenuePayerSetup p
    JOIN RevenueName rn ON rn.RevenueID = p.RevenueID
    JOIN Ministry m ON m.MinID = rn.MinID
    WHERE p.IsDeleted = 0 AND rn.MinID = MinCode
    GROUP BY rn.RevenueID, rn.RevenueName, rn.RevenueCode, m.MinID, m.MinName
    ORDER BY rn.RevenueName;
END
