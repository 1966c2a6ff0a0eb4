CREATE OR REPLACE PROCEDURE usp_DisabledPayerForAssmt(IN AgentID BIGINT, IN MinID INT, IN Createdby VARCHAR(100),
    IN ReversalComment VARCHAR(500))
BEGIN
    -- Disables a payer for assessment in the agency (DisablePayerForAss): its approved live setups are marked
    -- Disabled with the reason. The page reads the rows affected (0: nothing disabled).
    UPDATE RevenuePayerSetup rps
    SET rps.Disabled = 1, rps.ReversalComment = ReversalComment, rps.LastModifiedBy = Createdby,
        rps.LastDateModified = NOW()
    WHERE rps.AgentID = AgentID AND rps.MinID = MinID AND rps.IsApproved = 1 AND rps.IsDeleted = 0 AND rps.Disabled = 0;
END
