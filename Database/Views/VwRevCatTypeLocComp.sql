-- A revenue rate setup complete with its category, sub-category, frequency and the amount at each location:
-- one row per RevenueLocationSetupDetails row. IsApproved is the setup's approval, IsApprovedForLocal the
-- location amount's; IsDeleted is the location amount's.
CREATE VIEW VwRevCatTypeLocComp AS
SELECT rl.RevLocID, rl.RevCatTypeID, rd.RevdespID,
       rd.RevenueID, rn.RevenueName, rn.RevenueCode, rd.Alias,
       rc.CategoryID, rc.CategoryName, rc.CategTypeID, rc.CategoryType,
       rd.FrequencyID, f.FrequencyName, f.FrequencyInterpretation,
       rd.RevenueModeID, rm.RevenueModeName, rd.IsChargedOnce,
       rl.LocationID, loc.LocationName, rl.Amount,
       rd.IsApproved, rl.IsApproved AS IsApprovedForLocal, rl.IsDeleted,
       rd.MinID, m.MinName, rd.InstitutionCode,
       rl.Createdby, rl.DateCreated
FROM RevenueLocationSetupDetails rl
JOIN RevenueCatTypeSetupDetails rc ON rc.RevCatTypeID = rl.RevCatTypeID
JOIN RevenueSetUpDescription rd ON rd.RevdespID = rc.RevdespID
LEFT JOIN RevenueName rn ON rn.RevenueID = rd.RevenueID
LEFT JOIN Frequency f ON f.FrequencyID = rd.FrequencyID
LEFT JOIN RevenueMode rm ON rm.RevenueModeID = rd.RevenueModeID
LEFT JOIN RevenueLocation loc ON loc.LocationID = rl.LocationID
LEFT JOIN Ministry m ON m.MinID = rd.MinID;
