-- ReAssessPayer: the contact details of a payer to reassess: the agency's mapping of it (removed or not), else the
-- registered payer, else its latest assessment.
CREATE OR REPLACE PROCEDURE usp_BindAgentInfoForReAssess(IN InstitutionCode INT, IN MinID INT, IN AgentId BIGINT)
BEGIN
    SELECT x.PresentAddress, x.LgaID, x.Email, x.PhoneNO, x.AgentUTIN
    FROM (SELECT 1 AS k, mp.MappedPayaID AS n, mp.PresentAddress, mp.LgaID, mp.Email, mp.PhoneNO, mp.AgentUTIN
          FROM MappedPayer mp
          WHERE mp.AgentID = AgentId AND mp.MinID = MinID
          UNION ALL
          SELECT 2, 0, p.PresentAddress, p.LgaID, p.Email, p.PhoneNO, p.AgentUTIN
          FROM Payer p
          WHERE p.AgentID = AgentId
          UNION ALL
          SELECT 3, a.AssReposID, a.RevLocAddress, NULL, a.Email, a.PhoneNO, a.AgentUTIN
          FROM AssessRepository a
          WHERE a.AgentID = AgentId AND a.MinID = MinID) x
    ORDER BY x.k, x.n DESC
    LIMIT 1;
END
