-- The agencies of a state that have revenue heads mapped to them (parents of RevParentChildMap).
CREATE OR REPLACE PROCEDURE SelectParentMapMinistry(IN InstitutionCode INT)
BEGIN
    SELECT DISTINCT m.MinID, m.MinName
    FROM RevParentChildMap x
    JOIN Ministry m ON m.MinID = x.ParentMinID
    WHERE x.IsDeleted = 0 AND x.InstitutionCode = InstitutionCode
    ORDER BY m.MinName;
END
