CREATE OR REPLACE PROCEDURE uspDisapprovedRevenuePayerSetup(IN MinID VARCHAR(50))
BEGIN
    -- Disapproved payer setups (DisapprovedPayerSetups through api/welvavan/listofDisapproveRevenuePayerSetup):
    -- of one agency, or of every agency when MinID is missing or the board's "null".
    SELECT rps.RevPayerID, rps.AgentID, rps.AgentUTIN, rps.AgentName, rps.RevLocAddress, rps.FileNumber, rps.Action,
           rps.Amount, rps.UnpaidLiabilities, rps.DateCreated, rps.CategoryName, rps.CategoryType, rps.RevenueName,
           rps.DisapproveComment, rps.MinID, m.MinName
    FROM RevenuePayerSetup rps
    LEFT JOIN Ministry m ON m.MinID = rps.MinID
    WHERE rps.Action = 'Disapproved'
      AND (MinID IS NULL OR MinID IN ('', '0', 'null') OR rps.MinID = MinID)
    ORDER BY rps.LastDateModified DESC, rps.RevPayerID DESC;
END
