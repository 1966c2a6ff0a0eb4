CREATE OR REPLACE PROCEDURE usp_RevenuePayerSetupModification_ListByID(IN AgentID BIGINT, IN MinID INT)
BEGIN
    -- A payer's modifications and deletions awaiting approval (PayerSetupModificationApp's detail rows); a
    -- modification shows the amounts of the setup it replaces beside its own.
    SELECT rps.RevPayerID, rps.Action, rps.AgentUTIN, rps.AgentName, rps.RevenueName, rps.Alias, rps.CategoryName,
           rps.CategoryType, rps.Location, rps.RevLocID, rps.RevLocAddress, rps.FileNumber, rps.Quantity, rps.Amount,
           rps.UnpaidLiabilities, rps.Amount + rps.UnpaidLiabilities AS Total, rps.TaxYear,
           prev.Location AS PreviousLocation, prev.Amount AS PreviousAmount,
           prev.UnpaidLiabilities AS PreviousUnpaidLiabilities, rps.LastModifiedBy, rps.LastDateModified
    FROM RevenuePayerSetup rps
    LEFT JOIN RevenuePayerSetup prev ON prev.RevPayerID = rps.PreviousRevPayerID
    WHERE rps.AgentID = AgentID AND rps.MinID = MinID
      AND ((rps.Action = 'New Entry For Modification' AND rps.IsDeleted = 0 AND rps.IsApproved = 0)
        OR (rps.Action = 'New Entry For Deletion' AND rps.IsDeleted = 1))
    ORDER BY rps.RevPayerID;
END
