-- Deletes (marks deleted) a rate setup of an agency with its category types and location amounts.
-- The page sends the setup's id as both LocationID and RevdespID.
CREATE OR REPLACE PROCEDURE usp_VwRevCatTypeLocComp_DeleteByRevdespID(IN LocationID INT, IN RevdespID INT, IN RevenueID INT,
    IN LastModifiedBy VARCHAR(100), IN MinID INT)
BEGIN
    UPDATE RevenueSetUpDescription rd
    SET rd.IsDeleted = 1, rd.LastModifiedBy = LastModifiedBy, rd.LastModifiedDate = NOW()
    WHERE rd.RevdespID = RevdespID AND rd.MinID = MinID;
    UPDATE RevenueCatTypeSetupDetails rc
    JOIN RevenueSetUpDescription rd ON rd.RevdespID = rc.RevdespID
    SET rc.IsDeleted = 1
    WHERE rc.RevdespID = RevdespID AND rd.MinID = MinID;
    UPDATE RevenueLocationSetupDetails rl
    JOIN RevenueSetUpDescription rd ON rd.RevdespID = rl.RevdespID
    SET rl.IsDeleted = 1, rl.LastModifiedBy = LastModifiedBy, rl.DateLastmodified = NOW()
    WHERE rl.RevdespID = RevdespID AND rd.MinID = MinID;
END
