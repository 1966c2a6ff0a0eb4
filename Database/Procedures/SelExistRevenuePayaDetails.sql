CREATE OR REPLACE PROCEDURE SelExistRevenuePayaDetails(IN AgentID BIGINT, IN MinID INT)
BEGIN
    -- The approved live setups of a payer in the agency, with what each charges (DisablePayerForAss).
    SELECT rps.RevPayerID, rps.AgentUTIN, rps.AgentName, rps.RevenueName, rps.Alias, rps.CategoryName, rps.CategoryType,
           rps.Location, rps.RevLocAddress, rps.FileNumber, rps.Quantity, rps.Amount, rps.UnpaidLiabilities,
           CAST(rps.Amount + rps.UnpaidLiabilities AS DECIMAL(18,2)) AS Total_Liabilities, rps.TaxYear
    FROM RevenuePayerSetup rps
    WHERE rps.AgentID = AgentID AND rps.MinID = MinID AND rps.IsApproved = 1 AND rps.IsDeleted = 0 AND rps.Disabled = 0
    ORDER BY rps.RevPayerID;
END
