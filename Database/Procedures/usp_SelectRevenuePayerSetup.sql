CREATE OR REPLACE PROCEDURE usp_SelectRevenuePayerSetup(IN MinID INT, IN AgentID BIGINT)
BEGIN
    -- A payer's live setups in an agency, approved or awaiting approval, to modify or delete (SetupPayerForAssemt);
    -- a modification awaiting approval is not modified again (PayerSetupModificationApp shows it).
    SELECT rps.RevPayerID, rps.AgentID, rps.AgentUTIN, rps.AgentName, rps.RevenueID, rps.RevenueName, rps.Alias,
           rps.CategoryName, rps.CategoryType, rps.Location, rps.RevLocAddress, rps.FileNumber, rps.Quantity,
           rps.Amount, rps.UnpaidLiabilities, rps.Amount + rps.UnpaidLiabilities AS Total, rps.TaxYear,
           rps.IsApproved, IF(rps.IsApproved = 1, 'Approved', 'Awaiting approval') AS Status,
           rps.Createdby, rps.DateCreated
    FROM RevenuePayerSetup rps
    WHERE rps.MinID = MinID AND rps.AgentID = AgentID AND rps.IsDeleted = 0
      AND IFNULL(rps.Action, '') <> 'New Entry For Modification'
    ORDER BY rps.RevPayerID;
END
