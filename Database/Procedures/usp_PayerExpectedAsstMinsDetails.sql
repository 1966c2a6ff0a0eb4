-- The agencies expected to assess a payer (PayerAsstPendClearMinis): those it is set up with (approved, live payer
-- setups) or mapped to.
CREATE OR REPLACE PROCEDURE usp_PayerExpectedAsstMinsDetails(IN InstitutionCode INT, IN AgentUTIN VARCHAR(50))
BEGIN
    SELECT x.MinID, m.MinName, m.MinistryCode, AgentUTIN AS AgentUTIN,
           (SELECT p.AgentName FROM Payer p WHERE p.AgentUTIN = AgentUTIN AND p.InstitutionCode = InstitutionCode
            ORDER BY p.AgentID DESC LIMIT 1) AS AgentName
    FROM (SELECT rps.MinID FROM RevenuePayerSetup rps
          WHERE rps.AgentUTIN = AgentUTIN AND rps.InstitutionCode = InstitutionCode AND rps.IsApproved = 1
            AND rps.IsDeleted = 0 AND rps.Disabled = 0
          UNION
          SELECT mp.MinID FROM MappedPayer mp
          WHERE mp.AgentUTIN = AgentUTIN AND mp.InstitutionCode = InstitutionCode AND mp.IsDeleted = 0) x
    JOIN Ministry m ON m.MinID = x.MinID
    ORDER BY m.MinName;
END
