-- Assessment items (PayerAssessDetails) as ServiceScheduler posts them to the online service (AssessmentItemsDl's
-- column names): ItemRefNo is the item's RevenueRefNo, MinCode the agency's MinistryCode, MerchantCode the
-- institution code, AsstLocation the item's own location (the assessment's for an item typed in without one). A
-- reversed item (the item or its assessment IsReversed) goes as deleted (IsDeleted, DeletedBy, DateDeleted). The
-- last columns are what SelectApprovedAsstForPush / SelectReversedAsstForPush filter on.
CREATE VIEW VwAsstItemForPush AS
SELECT d.PayerAssDetailID AS AssItemId, a.HarmID AS HarmId, h.HAssRefNo, d.Alias AS LevyName,
       d.RevenueCode, d.RevenueName, d.RevenueRefNo AS ItemRefNo, a.AssReposRefNo,
       COALESCE(d.SignatureSettings, a.SignatureSettings, 0) AS SignatureSettings, d.OverRideRevenueRefNo,
       m.MinistryCode AS MinCode, m.MinName,
       IFNULL(d.Amount, 0) AS AssessAmount, IFNULL(d.AmountPaid, 0) AS AmountPaid,
       IFNULL(d.UnpaidLiabilities, 0) AS UnpaidLiabilities, IFNULL(d.Total_Liabilities, 0) AS TotalLiabilities,
       a.TaxYear, a.AgentUTIN AS AgentUtin, a.AgentName,
       COALESCE(NULLIF(a.RevLocAddress, ''), mp.PresentAddress) AS PresentAddress,
       CAST(a.InstitutionCode AS CHAR) AS MerchantCode, d.CreatedDate AS DateCreated, d.Createdby,
       COALESCE(d.ReversalComment, a.ReversalComment) AS ReversalComment, d.RevLocAddress,
       COALESCE(NULLIF(d.LocationName, ''), a.AsstLocation) AS AsstLocation,
       d.CategoryType, d.CategoryName, COALESCE(NULLIF(a.PhoneNO, ''), mp.PhoneNO) AS PhoneNumber, a.Salutation,
       (d.IsReversed = 1 OR a.IsReversed = 1) AS IsDeleted,
       (d.IsNonAnnual = 1 OR a.IsNonAnnual = 1) AS IsNonAnnual,
       CASE WHEN d.IsReversed = 1 OR a.IsReversed = 1 THEN COALESCE(d.LastModifiedBy, a.LastModifiedBy) END AS DeletedBy,
       CASE WHEN d.IsReversed = 1 OR a.IsReversed = 1 THEN COALESCE(d.DateLastmodified, a.DateLastmodified, a.DateDeleted) END AS DateDeleted,
       a.AssReposID, a.MinID, a.InstitutionCode, a.IsApproved,
       (d.IsDeleted = 1 OR a.IsDeleted = 1) AS RowDeleted, d.IsPushedOnline, d.IsReversalPushedOnline
FROM PayerAssessDetails d
JOIN AssessRepository a ON a.AssReposID = d.AssReposID
LEFT JOIN HarmonizedGen h ON h.HarmID = a.HarmID
LEFT JOIN Ministry m ON m.MinID = a.MinID
LEFT JOIN MappedPayer mp ON mp.MappedPayaID = (SELECT MAX(x.MappedPayaID) FROM MappedPayer x
                                               WHERE x.AgentUTIN = a.AgentUTIN AND x.MinID = a.MinID);
