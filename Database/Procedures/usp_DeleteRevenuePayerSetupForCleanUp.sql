CREATE OR REPLACE PROCEDURE usp_DeleteRevenuePayerSetupForCleanUp(IN RevPayerID BIGINT, IN MinID INT,
    OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    -- The board removes a setup outright, without a checker (RevenuePayerSetupCleanUp). ErrID > 0: removed.
    UPDATE RevenuePayerSetup rps
    SET rps.IsDeleted = 1, rps.IsApproved = 0, rps.Action = 'Deleted', rps.LastDateModified = NOW()
    WHERE rps.RevPayerID = RevPayerID AND rps.MinID = MinID AND rps.IsDeleted = 0;
    IF ROW_COUNT() > 0 THEN
        SET ErrID = 1, ErrMsg = 'Payer setup removed successfully.';
    ELSE
        SET ErrID = 0, ErrMsg = 'The payer setup was not found or is already removed.';
    END IF;
END
