-- RegisterAssessment, RegisterAddendumAssessment: the contact details of a payer the agency has taken on
-- (MappedPayer; the registered payer when the agency has no mapping of it).
CREATE OR REPLACE PROCEDURE usp_BindAgentInfo(IN InstitutionCode INT, IN MinID INT, IN AgentId BIGINT)
BEGIN
    SELECT x.PresentAddress, x.LgaID, x.Email, x.PhoneNO, x.AgentUTIN
    FROM (SELECT 1 AS k, mp.MappedPayaID AS n, mp.PresentAddress, mp.LgaID, mp.Email, mp.PhoneNO, mp.AgentUTIN
          FROM MappedPayer mp
          WHERE mp.AgentID = AgentId AND mp.MinID = MinID AND mp.IsDeleted = 0
          UNION ALL
          SELECT 2, 0, p.PresentAddress, p.LgaID, p.Email, p.PhoneNO, p.AgentUTIN
          FROM Payer p
          WHERE p.AgentID = AgentId AND p.IsDeleted = 0) x
    ORDER BY x.k, x.n DESC
    LIMIT 1;
END
