-- The live revenue heads of an agency of a state (the parent revenue a mapping is made for).
CREATE OR REPLACE PROCEDURE SelectRevenueForMapPerMin(IN InstitutionCode INT, IN MinID INT)
BEGIN
    SELECT rn.RevenueID, rn.RevenueName, rn.RevenueCode
    FROM RevenueName rn
    JOIN Ministry m ON m.MinID = rn.MinID
    WHERE rn.IsDeleted = 0 AND rn.MinID = MinID AND m.InstitutionCode = InstitutionCode
    ORDER BY rn.RevenueName;
END
