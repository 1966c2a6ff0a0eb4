-- Payers offered for setup (~/PayerCreate): the institution's payers taken on (mapped) by the agency.
CREATE OR REPLACE PROCEDURE usp_BindPayer_ForSetUp(IN InstitutionCode INT, IN MinID INT)
BEGIN
    SELECT DISTINCT p.AgentID, p.AgentName, p.AgentUTIN
    FROM Payer p
    JOIN MappedPayer mp ON mp.AgentID = p.AgentID AND mp.IsDeleted = 0
    WHERE p.IsDeleted = 0 AND p.InstitutionCode = InstitutionCode AND mp.MinID = MinID
    ORDER BY p.AgentName;
END
