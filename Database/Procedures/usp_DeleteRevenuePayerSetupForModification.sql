CREATE OR REPLACE PROCEDURE usp_DeleteRevenuePayerSetupForModification(IN RevPayerID BIGINT, IN MinID INT,
    IN Createdby VARCHAR(100))
BEGIN
    -- A request to delete a setup (SetupPayerForAssemt): it leaves the live setups and awaits the checker's
    -- approval (usp_RevenuePayerSetupModificationApproval, Action 'New Entry For Deletion').
    UPDATE RevenuePayerSetup rps
    SET rps.IsDeleted = 1, rps.Action = 'New Entry For Deletion', rps.ApprovalCount = 0,
        rps.LastModifiedBy = Createdby, rps.LastDateModified = NOW()
    WHERE rps.RevPayerID = RevPayerID AND rps.MinID = MinID AND rps.IsDeleted = 0;
END
