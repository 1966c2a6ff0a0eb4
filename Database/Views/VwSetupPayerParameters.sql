-- The rate parameters a payer can be set up with (RevenueLocSetupModify lists and edits them): as
-- VwRevCatTypeLocComp, but IsApproved is the location amount's own approval.
CREATE VIEW VwSetupPayerParameters AS
SELECT rl.RevLocID, rl.RevCatTypeID, rd.RevdespID,
       rd.RevenueID, rn.RevenueName, rd.Alias,
       rc.CategoryID, rc.CategoryName, rc.CategTypeID, rc.CategoryType,
       rd.FrequencyID, f.FrequencyName, f.FrequencyInterpretation,
       rd.RevenueModeID, rm.RevenueModeName,
       rl.LocationID, loc.LocationName, rl.Amount,
       rl.IsApproved, rd.IsApproved AS IsSetupApproved, rl.IsDeleted,
       rd.MinID, m.MinName, rd.InstitutionCode
FROM RevenueLocationSetupDetails rl
JOIN RevenueCatTypeSetupDetails rc ON rc.RevCatTypeID = rl.RevCatTypeID
JOIN RevenueSetUpDescription rd ON rd.RevdespID = rc.RevdespID
LEFT JOIN RevenueName rn ON rn.RevenueID = rd.RevenueID
LEFT JOIN Frequency f ON f.FrequencyID = rd.FrequencyID
LEFT JOIN RevenueMode rm ON rm.RevenueModeID = rd.RevenueModeID
LEFT JOIN RevenueLocation loc ON loc.LocationID = rl.LocationID
LEFT JOIN Ministry m ON m.MinID = rd.MinID;
