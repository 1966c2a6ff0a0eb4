CREATE OR REPLACE PROCEDURE usp_RevenuePayerSetup_ListByID(IN AgentID BIGINT, IN MinID INT)
BEGIN
    -- The new setups of a payer awaiting approval in the agency (PayerAppSetUp's detail rows).
    SELECT rps.RevPayerID, rps.AgentID, rps.AgentUTIN, rps.AgentName, rps.RevenueName, rps.Alias, rps.CategoryName,
           rps.CategoryType, rps.Location, rps.RevLocAddress, rps.FileNumber, rps.Quantity, rps.Amount,
           rps.UnpaidLiabilities, rps.Amount + rps.UnpaidLiabilities AS Total, rps.TaxYear,
           rps.ApprovalCount, rps.MaxApprovedCount, rps.Createdby, rps.DateCreated
    FROM RevenuePayerSetup rps
    WHERE rps.AgentID = AgentID AND rps.MinID = MinID AND rps.IsDeleted = 0 AND rps.IsApproved = 0
      AND IFNULL(rps.Action, 'New Entry') = 'New Entry'
    ORDER BY rps.RevPayerID;
END
