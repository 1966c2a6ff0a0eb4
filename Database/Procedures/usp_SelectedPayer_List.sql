-- The details of the payer chosen for setup: address, LGA, e-mail, phone and, from the agency's mapping,
-- the business type.
CREATE OR REPLACE PROCEDURE usp_SelectedPayer_List(IN InstitutionCode INT, IN MinID INT, IN AgentID BIGINT)
BEGIN
    SELECT p.AgentID, p.AgentUTIN, p.AgentName, p.PresentAddress, p.LgaID, p.Email, p.PhoneNO,
           bt.BusinessTypeName
    FROM Payer p
    LEFT JOIN MappedPayer mp ON mp.MappedPayaID = (SELECT MAX(m2.MappedPayaID) FROM MappedPayer m2
                                                   WHERE m2.AgentID = p.AgentID AND m2.MinID = MinID AND m2.IsDeleted = 0)
    LEFT JOIN BusinessType bt ON bt.BusinessTypeId = mp.BusinessTypeId
    WHERE p.AgentID = AgentID AND p.InstitutionCode = InstitutionCode AND p.IsDeleted = 0;
END
