-- The changed amounts awaiting approval of one rate setup (~/ApproveRateModification): the amount now
-- (CurrentAmount) and the new one (Amount). RevenueID carries the setup's RevdespID, as the page sends it.
CREATE OR REPLACE PROCEDURE usp_RevSetDespAppCatSubDetailsForRateModify(
    IN InstitutionCode INT, IN MinID INT, IN UserID INT, IN RevenueID INT, IN ModuleID INT)
BEGIN
    SELECT t.RevLocID, t.RevdespID, t.LocationID, loc.LocationName, rc.CategoryName, rc.CategoryType,
           IFNULL(rl.Amount, 0) AS CurrentAmount, IFNULL(t.Amount, 0) AS Amount
    FROM RevRateSetupEditTemp t
    JOIN RevenueLocationSetupDetails rl ON rl.RevLocID = t.RevLocID AND rl.IsDeleted = 0
    JOIN RevenueCatTypeSetupDetails rc ON rc.RevCatTypeID = t.RevCatTypeID
    LEFT JOIN RevenueLocation loc ON loc.LocationID = t.LocationID
    WHERE t.RevdespID = RevenueID AND t.IsApproved = 0 AND t.IsDeleted = 0
      AND t.MinID = MinID AND t.InstitutionCode = InstitutionCode
    ORDER BY loc.LocationName;
END
