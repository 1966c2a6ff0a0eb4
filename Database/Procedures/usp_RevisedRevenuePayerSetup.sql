CREATE OR REPLACE PROCEDURE usp_RevisedRevenuePayerSetup(IN RevPayerID BIGINT, IN Createdby VARCHAR(100), IN MinID INT,
    IN RequestType INT, IN AgentID BIGINT, IN InstitutionCode INT)
BEGIN
    -- SetupPayerForAssemt, before it saves a modification (usp_PayerSetupUpdate): the setup being modified
    -- leaves the live setups until the modification is approved or disapproved (RequestType 1: modification).
    -- AgentID and InstitutionCode are sent only by AssPayerSetUp's RevisedPayerAssessed, which nothing calls.
    UPDATE RevenuePayerSetup rps
    SET rps.IsDeleted = 1, rps.Action = 'Modification Requested', rps.RequestType = RequestType,
        rps.LastModifiedBy = Createdby, rps.LastDateModified = NOW()
    WHERE rps.RevPayerID = RevPayerID AND rps.MinID = MinID AND rps.IsDeleted = 0;
END
