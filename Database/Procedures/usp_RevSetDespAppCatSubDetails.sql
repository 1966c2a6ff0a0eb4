-- The location amounts awaiting approval of one rate setup (~/RevenueApp, details of each setup). RevenueID
-- carries the setup's RevdespID, as the page sends it.
CREATE OR REPLACE PROCEDURE usp_RevSetDespAppCatSubDetails(
    IN InstitutionCode INT, IN MinID INT, IN UserID INT, IN RevenueID INT, IN ModuleID INT)
BEGIN
    SELECT rl.RevLocID, rl.RevdespID, rl.LocationID, loc.LocationName, rc.CategoryName, rc.CategoryType,
           IFNULL(rl.Amount, 0) AS Amount
    FROM RevenueLocationSetupDetails rl
    JOIN RevenueCatTypeSetupDetails rc ON rc.RevCatTypeID = rl.RevCatTypeID
    LEFT JOIN RevenueLocation loc ON loc.LocationID = rl.LocationID
    WHERE rl.RevdespID = RevenueID AND rl.IsApproved = 0 AND rl.IsDeleted = 0
      AND rl.MinID = MinID AND rl.InstitutionCode = InstitutionCode
    ORDER BY loc.LocationName;
END
