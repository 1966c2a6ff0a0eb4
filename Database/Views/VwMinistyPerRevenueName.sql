-- Revenue heads with their agency; IsDeleted is the revenue head's.
CREATE VIEW VwMinistyPerRevenueName AS
SELECT rn.RevenueID, rn.RevenueName, rn.RevenueCode, rn.DateEntered,
       m.MinID, m.MinName, m.MinistryCode, m.InstitutionCode, rn.IsDeleted
FROM RevenueName rn
JOIN Ministry m ON m.MinID = rn.MinID;
