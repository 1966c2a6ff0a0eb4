-- Payer setups with their agency's name (payer rates).
CREATE VIEW VwRevenuePayerSetup AS
SELECT rps.RevPayerID, rps.AgentID, rps.AgentUTIN, rps.AgentName,
       rps.RevenueID, rps.RevenueName, rps.Alias, rps.RevdespID,
       rps.CategoryID, rps.CategoryName, rps.CategTypeID, rps.CategoryType,
       rps.LocationID, rps.Location, rps.RevLocID, rps.RevLocAddress, rps.FileNumber,
       rps.Quantity, rps.Amount, rps.UnpaidLiabilities, rps.Total,
       rps.TaxYearID, rps.TaxYear, rps.IsApproved, rps.IsDeleted, rps.Disabled,
       rps.MinID, m.MinName, m.MinistryCode, rps.InstitutionCode
FROM RevenuePayerSetup rps
JOIN Ministry m ON m.MinID = rps.MinID;
