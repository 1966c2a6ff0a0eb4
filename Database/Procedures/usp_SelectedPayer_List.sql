-- FreshAssessment, AssPayerSetUp, AdditionalPayerSetups: the contact details of a payer of the agency (its mapping of
-- the payer, else the registered payer), with its business type.
CREATE OR REPLACE PROCEDURE usp_SelectedPayer_List(IN InstitutionCode INT, IN MinID INT, IN AgentID BIGINT)
BEGIN
    SELECT x.AgentID, x.AgentUTIN, x.AgentName, x.PresentAddress, x.LgaID, x.Email, x.PhoneNO, bt.BusinessTypeName
    FROM (SELECT 1 AS k, mp.MappedPayaID AS n, mp.AgentID, mp.AgentUTIN, mp.AgentName, mp.PresentAddress, mp.LgaID,
                 mp.Email, mp.PhoneNO, mp.BusinessTypeId
          FROM MappedPayer mp
          WHERE mp.AgentID = AgentID AND mp.MinID = MinID AND mp.IsDeleted = 0
          UNION ALL
          SELECT 2, 0, p.AgentID, p.AgentUTIN, p.AgentName, p.PresentAddress, p.LgaID, p.Email, p.PhoneNO, NULL
          FROM Payer p
          WHERE p.AgentID = AgentID AND p.IsDeleted = 0) x
    LEFT JOIN BusinessType bt ON bt.BusinessTypeId = x.BusinessTypeId
    ORDER BY x.k, x.n DESC
    LIMIT 1;
END
