CREATE OR REPLACE PROCEDURE usp_RevenuePayerSetupApproval(IN UserID INT, IN MinID INT)
BEGIN
    -- Payers with new setups awaiting approval in the agency (PayerAppSetUp), one row per payer; a user who
    -- already approved a payer's pending setups (when more approvals are needed) does not see it again.
    SELECT rps.AgentID, MAX(rps.AgentUTIN) AS AgentUTIN, MAX(rps.AgentName) AS AgentName,
           MAX(rps.RevLocAddress) AS RevLocAddress, MAX(rps.FileNumber) AS FileNumber, 'New Entry' AS Action
    FROM RevenuePayerSetup rps
    WHERE (MinID IS NULL OR rps.MinID = MinID) AND rps.IsDeleted = 0 AND rps.IsApproved = 0
      AND IFNULL(rps.Action, 'New Entry') = 'New Entry'
      AND NOT EXISTS (SELECT 1 FROM ApprovalDetails ad
                      WHERE ad.AgentID = rps.AgentID AND ad.MinID = rps.MinID AND ad.ApprovalID = UserID
                        AND ad.ApprovalStatus = 1 AND ad.RecordStatus = 'New Entry' AND ad.DateApproved >= rps.DateCreated)
    GROUP BY rps.AgentID
    ORDER BY AgentName;
END
