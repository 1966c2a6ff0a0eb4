-- The live revenue heads of an agency (RevenueRateSetupNew's revenue list).
CREATE OR REPLACE PROCEDURE usp_RevenueLocation_ListByMinistrySetup(IN InstitutionCode INT, IN MinID INT)
BEGIN
    SELECT rn.RevenueID, rn.RevenueName
    FROM RevenueName rn
    JOIN Ministry m ON m.MinID = rn.MinID
    WHERE rn.IsDeleted = 0
      AND (InstitutionCode IS NULL OR m.InstitutionCode = InstitutionCode)
      AND (MinID IS NULL OR rn.MinID = MinID)
    ORDER BY rn.RevenueName;
END
