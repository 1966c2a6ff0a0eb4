-- Removes (marks deleted) the amount at one location of a rate setup (~/RevenueModify, Delete).
CREATE OR REPLACE PROCEDURE usp_VwRevCatTypeLocComp_DeleteByID(
    IN LocationID INT, IN RevdespID INT, IN RevenueID INT, IN LastModifiedBy VARCHAR(100), IN MinID INT)
BEGIN
    UPDATE RevenueLocationSetupDetails rl
    SET rl.IsDeleted = 1, rl.LastModifiedBy = LastModifiedBy, rl.DateLastmodified = NOW()
    WHERE rl.LocationID = LocationID AND rl.RevdespID = RevdespID AND rl.RevenueID = RevenueID
      AND rl.MinID = MinID AND rl.IsDeleted = 0;
    UPDATE RevRateSetupEditTemp t SET t.IsDeleted = 1
    WHERE t.LocationID = LocationID AND t.RevdespID = RevdespID AND t.IsApproved = 0 AND t.IsDeleted = 0;
END
