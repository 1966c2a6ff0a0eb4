-- A payer's live setups in an agency (MinlID), which the payer setup pages search for the combinations about
-- to be saved.
CREATE OR REPLACE PROCEDURE uspRevenuePayerPreviousSetupInDb(IN MinlID INT, IN AgentId BIGINT)
BEGIN
    SELECT rps.*
    FROM RevenuePayerSetup rps
    WHERE rps.AgentID = AgentId AND rps.MinID = MinlID AND rps.IsDeleted = 0
    ORDER BY rps.RevPayerID;
END
