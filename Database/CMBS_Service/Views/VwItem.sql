-- The live assessment items (approved, not reversed) with the names HarmonizedDl uses, the demand notice they are
-- in, the payer's local government, and AmountPaid worked out from the collection payments: payments against the
-- item's ItemRefNo, plus its share (by TotalLiabilities) of payments against its assessment (AssReposRefNo) and
-- against its demand notice (HAssRefNo). OutStandingLiabilities = TotalLiabilities - AmountPaid.
CREATE VIEW VwItem AS
SELECT i.AssItemID AS AssItemId, i.ItemRefNo, i.AssReposRefNo, i.AssReposRefNo AS ParentAssRefNo,
       i.OverRideRevenueRefNo, i.LevyName, i.RevenueCode, i.RevenueName, i.CategoryName, i.CategoryType,
       i.MinCode, i.MinName, i.MerchantCode, i.TaxYear, i.AgentUTIN AS AgentUtin, i.AgentName, i.Salutation,
       i.PresentAddress, i.PhoneNumber AS Telephone, i.RevLocAddress, i.AsstLocation AS LocationName,
       i.SignatureSettings, IF(i.IsNonAnnual, 'True', 'False') AS IsNonAnnual, i.Createdby, i.DateCreated,
       i.AssessAmount, i.UnpaidLiabilities, i.TotalLiabilities, i.TotalLiabilities AS Total_Liabilities,
       n.HarmID AS HarmId, n.HAssRefNo, n.OncePrinted, COALESCE(n.MerchantName, '') AS MerchantName, n.StateCode,
       n.DateCreated AS NoticeDate, m.LgaId, lg.LgaName,
       ROUND(COALESCE(pi.Paid, 0)
             + COALESCE(pa.Paid * i.TotalLiabilities / NULLIF(a.Total, 0), 0)
             + COALESCE(pn.Paid * i.TotalLiabilities / NULLIF(h.Total, 0), 0), 2) AS AmountPaid,
       i.TotalLiabilities - ROUND(COALESCE(pi.Paid, 0)
             + COALESCE(pa.Paid * i.TotalLiabilities / NULLIF(a.Total, 0), 0)
             + COALESCE(pn.Paid * i.TotalLiabilities / NULLIF(h.Total, 0), 0), 2) AS OutStandingLiabilities
FROM Assessment_Items i
LEFT JOIN HarmonizedNotice n ON n.HarmID = i.HarmID AND n.IsDeleted = 0
LEFT JOIN VwPaidByRef pi ON pi.RefNo = i.ItemRefNo
LEFT JOIN VwPaidByRef pa ON pa.RefNo = i.AssReposRefNo AND i.AssReposRefNo <> i.ItemRefNo
LEFT JOIN (SELECT AssReposRefNo, SUM(TotalLiabilities) AS Total FROM Assessment_Items
           WHERE IsApproved = 1 AND IsDeleted = 0 GROUP BY AssReposRefNo) a ON a.AssReposRefNo = i.AssReposRefNo
LEFT JOIN VwPaidByRef pn ON pn.RefNo = n.HAssRefNo
LEFT JOIN (SELECT HarmID, SUM(TotalLiabilities) AS Total FROM Assessment_Items
           WHERE IsApproved = 1 AND IsDeleted = 0 AND HarmID IS NOT NULL GROUP BY HarmID) h ON h.HarmID = i.HarmID
LEFT JOIN VwPayerMapping m ON m.AgentUtin = i.AgentUTIN
LEFT JOIN LocalGovt lg ON lg.LgaId = m.LgaId
WHERE i.IsApproved = 1 AND i.IsDeleted = 0;
