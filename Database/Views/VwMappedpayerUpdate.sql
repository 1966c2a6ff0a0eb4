-- Payers mapped to agencies, with the agency's name (ViewAbsorbPayer lists and edits them).
CREATE VIEW VwMappedpayerUpdate AS
SELECT mp.MappedPayaID, mp.AgentID, mp.AgentUTIN, mp.AgentName, mp.Salutation,
       mp.PresentAddress, mp.PhoneNO, mp.Email, mp.LgaID, lga.LgaName,
       mp.BusinessTypeId, mp.BusinessClassId, mp.MerchantCode,
       mp.MinID, m.MinName, m.MinistryCode, mp.InstitutionCode,
       mp.Mappedby, mp.MappedDate, mp.IsDeleted
FROM MappedPayer mp
JOIN Ministry m ON m.MinID = mp.MinID
LEFT JOIN Lga lga ON lga.LgaID = mp.LgaID;
