-- The revenue heads of every agency that are in use: payers are set up on them (as ListOfRevNameUsedbyMinistry).
CREATE OR REPLACE PROCEDURE ListOfRevNameUsedbyMinall()
BEGIN
    SELECT rn.RevenueID, rn.RevenueName, rn.RevenueCode, m.MinID, m.MinName,
           COUNT(DISTINCT p.AgentID) AS PayerCount, COUNT(*) AS SetupCount
    FROM RevenuePayerSetup p
    JOIN RevenueName rn ON rn.RevenueID = p.RevenueID
    JOIN Ministry m ON m.MinID = rn.MinID
    WHERE p.IsDeleted = 0
    GROUP BY rn.RevenueID, rn.RevenueName, rn.RevenueCode, m.MinID, m.MinName
    ORDER BY m.MinName, rn.RevenueName;
END
