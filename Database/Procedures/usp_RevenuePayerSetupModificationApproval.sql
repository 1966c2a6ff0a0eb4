CREATE OR REPLACE PROCEDURE usp_RevenuePayerSetupModificationApproval(IN UserID INT, IN MinID INT)
BEGIN
    -- Modifications and deletions of payer setups awaiting approval in the agency (PayerSetupModificationApp):
    -- one row per payer, rate amount (RevLocID) and kind (Action); the approval finds them by those three.
    SELECT MIN(rps.RevPayerID) AS RevPayerID, rps.RevLocID, rps.AgentID, MAX(rps.AgentUTIN) AS AgentUtin,
           MAX(rps.AgentName) AS AgentName, MAX(rps.RevLocAddress) AS RevLocAddress, MAX(rps.FileNumber) AS FileNumber,
           rps.Action
    FROM RevenuePayerSetup rps
    WHERE (MinID IS NULL OR rps.MinID = MinID)
      AND ((rps.Action = 'New Entry For Modification' AND rps.IsDeleted = 0 AND rps.IsApproved = 0)
        OR (rps.Action = 'New Entry For Deletion' AND rps.IsDeleted = 1))
      AND NOT EXISTS (SELECT 1 FROM ApprovalDetails ad
                      WHERE ad.AgentID = rps.AgentID AND ad.MinID = rps.MinID AND ad.ApprovalID = UserID
                        AND ad.ApprovalStatus = 1 AND ad.RecordStatus = rps.Action AND ad.RevLocID = rps.RevLocID
                        AND ad.DateApproved >= rps.LastDateModified)
    GROUP BY rps.AgentID, rps.RevLocID, rps.Action
    ORDER BY AgentName, RevPayerID;
END
