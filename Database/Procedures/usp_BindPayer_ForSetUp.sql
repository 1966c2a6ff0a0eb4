-- Payers offered for setup (~/PayerCreate): the payers the agency has taken on (mapped) in the institution.
CREATE OR REPLACE PROCEDURE usp_BindPayer_ForSetUp(IN InstitutionCode INT, IN MinID INT)
BEGIN
    SELECT mp.AgentID, MAX(mp.AgentName) AS AgentName, MAX(mp.AgentUTIN) AS AgentUTIN
    FROM MappedPayer mp
    WHERE mp.IsDeleted = 0 AND mp.MinID = MinID AND mp.InstitutionCode = InstitutionCode
    GROUP BY mp.AgentID
    ORDER BY AgentName;
END
