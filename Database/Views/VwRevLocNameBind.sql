-- Approved, live locations of an agency, for binding location lists.
CREATE VIEW VwRevLocNameBind AS
SELECT loc.LocationID, loc.LocationName, loc.RevenueID, loc.RevenueName,
       loc.MinID, loc.InstitutionCode
FROM RevenueLocation loc
WHERE loc.IsDeleted = 0 AND loc.IsApproved = 1;
