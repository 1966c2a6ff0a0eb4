-- Payer setups with their rate setup's frequency and location name, as the assessment pages list them
-- (one row per RevenuePayerSetup row; filters: AgentID, TaxYear, MinID, IsApproved, IsDeleted, FrequencyID).
CREATE VIEW VwRevenueFreshPayerSetup AS
SELECT rps.RevPayerID, rps.AgentID, rps.AgentUTIN, rps.AgentName, rps.PhoneNO, rps.Email,
       rps.RevenueID, rps.RevenueName, rps.Alias, rps.RevdespID,
       rps.CategoryID, rps.CategoryName, rps.CategTypeID, rps.CategoryType,
       rps.LocationID, COALESCE(loc.LocationName, rps.Location) AS LocationName,
       rps.RevLocID, rps.RevLocAddress, rps.FileNumber,
       rps.Quantity, rps.OriginalAmt, IFNULL(rps.Amount, 0) AS Amount, IFNULL(rps.UnpaidLiabilities, 0) AS UnpaidLiabilities,
       rps.Total, rps.LiabilitiesComment, rps.TaxYearID, rps.TaxYear,
       rd.FrequencyID, f.FrequencyName, f.FrequencyInterpretation, rd.IsChargedOnce,
       rps.MinID, m.MinName, rps.InstitutionCode, rps.ModuleID,
       rps.IsApproved, rps.IsDeleted, rps.Disabled, rps.Createdby, rps.CreatedByID, rps.DateCreated
FROM RevenuePayerSetup rps
LEFT JOIN RevenueSetUpDescription rd ON rd.RevdespID = rps.RevdespID
LEFT JOIN Frequency f ON f.FrequencyID = rd.FrequencyID
LEFT JOIN RevenueLocation loc ON loc.LocationID = rps.LocationID
LEFT JOIN Ministry m ON m.MinID = rps.MinID;
