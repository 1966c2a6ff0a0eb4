-- Revenue heads of the agency that have categories set up (RevLocationName's revenue list).
CREATE OR REPLACE PROCEDURE usp_BindRevCatSubSetup(IN InstitutionCode INT, IN MinID INT)
BEGIN
    SELECT DISTINCT rn.RevenueID, rn.RevenueName
    FROM RevenueName rn
    JOIN Ministry m ON m.MinID = rn.MinID
    JOIN RevenueCategorySetup c ON c.RevenueID = rn.RevenueID AND c.IsDeleted = 0
    WHERE rn.IsDeleted = 0 AND rn.MinID = MinID AND m.InstitutionCode = InstitutionCode
    ORDER BY rn.RevenueName;
END
