-- After an assessment of the payer is approved: maps the payer (from Payer) to every agency that has an approved live
-- assessment of it and no live mapping yet, and marks the payer's mappings to be pushed online again
-- (ServiceScheduler.PushSelectMappedPayerOnline). ResponseCode 1: done.
CREATE OR REPLACE PROCEDURE UpdateMappedPayerTblOnline(IN InstitutionCode INT, IN AgentUTIN VARCHAR(50))
BEGIN
    INSERT INTO MappedPayer (AgentID, AgentUTIN, AgentName, Salutation, PresentAddress, PhoneNO, Email, LgaID, Coybustypecode,
        MinID, InstitutionCode, MerchantCode, Mappedby)
    SELECT p.AgentID, p.AgentUTIN, p.AgentName, p.Salutation, p.PresentAddress, p.PhoneNO, p.Email, p.LgaID, p.Coybustypecode,
           x.MinID, InstitutionCode, p.MerchantCode, 'Assessment approval'
    FROM (SELECT DISTINCT a.MinID FROM AssessRepository a
          WHERE a.AgentUTIN = AgentUTIN AND a.InstitutionCode = InstitutionCode AND a.IsApproved = 1 AND a.IsDeleted = 0) x
    JOIN Payer p ON p.AgentID = (SELECT MAX(y.AgentID) FROM Payer y
                                 WHERE y.AgentUTIN = AgentUTIN AND y.InstitutionCode = InstitutionCode AND y.IsDeleted = 0)
    WHERE NOT EXISTS (SELECT 1 FROM MappedPayer mp
                      WHERE mp.AgentUTIN = AgentUTIN AND mp.MinID = x.MinID AND mp.InstitutionCode = InstitutionCode
                        AND mp.IsDeleted = 0);
    UPDATE MappedPayer mp SET mp.IsPushedOnline = 0
    WHERE mp.AgentUTIN = AgentUTIN AND mp.InstitutionCode = InstitutionCode AND mp.IsDeleted = 0;
    SELECT 1 AS ResponseCode;
END
