-- Live revenue heads with their agency.
CREATE VIEW VwRevenueMinistry AS
SELECT rn.RevenueID, rn.RevenueName, rn.RevenueCode,
       m.MinID, m.MinName, m.MinistryCode, m.InstitutionCode
FROM RevenueName rn
JOIN Ministry m ON m.MinID = rn.MinID
WHERE rn.IsDeleted = 0 AND m.IsDeleted = 0;
