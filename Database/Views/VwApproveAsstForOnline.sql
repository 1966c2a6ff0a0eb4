-- Live assessments with the payer's contact, as mailed to the payer and pushed online.
CREATE VIEW VwApproveAsstForOnline AS
SELECT a.AssReposID, a.AssReposRefNo, a.AgentID, a.AgentUTIN, a.AgentName,
       COALESCE(NULLIF(a.Email, ''), mp.Email) AS Email,
       COALESCE(NULLIF(a.PhoneNO, ''), mp.PhoneNO) AS PhoneNO,
       COALESCE(NULLIF(a.RevLocAddress, ''), mp.PresentAddress) AS PresentAddress,
       a.TaxYearID, a.TaxYear, a.TotalAmount, a.UnpaidLiabilities, a.Total AS Total_Liabilities,
       a.MinID, m.MinName, m.MinistryCode, a.InstitutionCode, a.MerchantCode,
       a.IsApproved, a.IsReversed, a.IsDeleted
FROM AssessRepository a
LEFT JOIN Ministry m ON m.MinID = a.MinID
LEFT JOIN MappedPayer mp ON mp.MappedPayaID = (SELECT MAX(x.MappedPayaID) FROM MappedPayer x
                                               WHERE x.AgentUTIN = a.AgentUTIN AND x.MinID = a.MinID)
WHERE a.IsDeleted = 0;
