CREATE OR REPLACE PROCEDURE usp_SelectRevenuePayerSetupForHarmonizedCleanUp(IN MinID INT, IN AgentID BIGINT)
BEGIN
    -- A payer's live setups in the chosen agency, for the board's clean-up (RevenuePayerSetupCleanUp).
    SELECT rps.RevPayerID, rps.AgentID, rps.AgentUTIN, rps.AgentName, rps.RevenueName, rps.Alias,
           rps.CategoryName, rps.CategoryType, rps.Location, rps.RevLocAddress, rps.FileNumber, rps.Quantity,
           rps.Amount, rps.UnpaidLiabilities, rps.TaxYear, rps.IsApproved, m.MinName, rps.Createdby, rps.DateCreated
    FROM RevenuePayerSetup rps
    LEFT JOIN Ministry m ON m.MinID = rps.MinID
    WHERE rps.MinID = MinID AND rps.AgentID = AgentID AND rps.IsDeleted = 0
    ORDER BY rps.RevPayerID;
END
