CREATE OR REPLACE PROCEDURE SelectMappedPayerForPush(IN InstitutionCode INT)
BEGIN
    -- The institution's mapped payers added or edited since they were last sent to the online service
    -- (ServiceScheduler.PushSelectMappedPayerOnline), as MappedPayerDl: MinCode is the agency's MinistryCode,
    -- MerchantCode the institution code (as the assessment items carry it).
    SELECT mp.MappedPayaID AS MappedPayerId, m.MinistryCode AS MinCode, mp.AgentUTIN AS AgentUtin,
           CAST(mp.AgentID AS CHAR) AS AgentID, mp.AgentName, mp.Salutation, mp.PresentAddress, mp.PhoneNO AS PhoneNo,
           mp.Email, mp.Coybustypecode, mp.LgaID AS LgaId, CAST(mp.InstitutionCode AS CHAR) AS MerchantCode
    FROM MappedPayer mp
    JOIN Ministry m ON m.MinID = mp.MinID
    WHERE mp.InstitutionCode = InstitutionCode AND mp.IsDeleted = 0
      AND (mp.IsPushedOnline = 0 OR mp.DateModified > mp.DatePushedOnline)
    ORDER BY mp.MappedPayaID;
END
