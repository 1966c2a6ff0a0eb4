-- Revenue heads of the agency that have approved, live locations: the ones amounts can be set for
-- (~/Revenuesetup).
CREATE OR REPLACE PROCEDURE usp_BindApprovedRevSetup_ListRevenue(IN InstitutionCode INT, IN MinID INT)
BEGIN
    SELECT DISTINCT rn.RevenueID, rn.RevenueName
    FROM RevenueName rn
    JOIN RevenueLocation loc ON loc.RevenueID = rn.RevenueID AND loc.IsDeleted = 0 AND loc.IsApproved = 1
    WHERE rn.IsDeleted = 0 AND loc.MinID = MinID AND loc.InstitutionCode = InstitutionCode
    ORDER BY rn.RevenueName;
END
