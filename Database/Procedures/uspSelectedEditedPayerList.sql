CREATE OR REPLACE PROCEDURE uspSelectedEditedPayerList(IN InstitutionCode INT, IN AgentUtin VARCHAR(50))
BEGIN
    -- A payer of the institution by UTIN, as EditUpdatePayerDetails shows it for editing: the registered payer,
    -- or else the latest agency mapping; LgaName from the institution's local governments.
    SELECT x.AgentID, x.AgentUTIN, x.AgentName, x.Salutation, x.PresentAddress, x.PhoneNO, x.Email, x.LgaID,
           COALESCE(l.LgaName, lg.LgaName) AS LgaName
    FROM (SELECT p.AgentID, p.AgentUTIN, p.AgentName, p.Salutation, p.PresentAddress, p.PhoneNO, p.Email, p.LgaID,
                 0 AS Source, p.AgentID AS Recent
          FROM Payer p
          WHERE p.AgentUTIN = AgentUtin AND p.InstitutionCode = InstitutionCode AND p.IsDeleted = 0
          UNION ALL
          SELECT mp.AgentID, mp.AgentUTIN, mp.AgentName, mp.Salutation, mp.PresentAddress, mp.PhoneNO, mp.Email,
                 mp.LgaID, 1, mp.MappedPayaID
          FROM MappedPayer mp
          WHERE mp.AgentUTIN = AgentUtin AND mp.InstitutionCode = InstitutionCode AND mp.IsDeleted = 0) x
    LEFT JOIN Lga l ON l.LgaID = x.LgaID
    LEFT JOIN CMBS_Service.LocalGovt lg ON lg.LgaId = x.LgaID
    ORDER BY x.Source, x.Recent DESC
    LIMIT 1;
END
