CREATE OR REPLACE PROCEDURE usp_Payer_List(IN AgentID BIGINT, IN InstitutionCode INT, IN MinID INT)
BEGIN
    -- Payers taken on by agencies (PayerServices.Payer_List by AgentID, Payer_ListByInstitution by institution
    -- and agency): the mapping with who mapped the payer and when, and the agency's name.
    SELECT mp.MappedPayaID, mp.AgentID, mp.AgentUTIN, mp.AgentName, mp.Salutation, mp.PresentAddress, mp.PhoneNO,
           mp.Email, mp.LgaID, mp.InstitutionCode, i.StateName AS InstitutionName, mp.MinID, m.MinName, mp.Mappedby,
           mp.MappedDate, mp.MappedDate AS DateCreated, mp.IsDeleted
    FROM MappedPayer mp
    JOIN Ministry m ON m.MinID = mp.MinID
    LEFT JOIN Institution i ON i.InstitutionCode = mp.InstitutionCode
    WHERE mp.IsDeleted = 0
      AND (AgentID IS NULL OR mp.AgentID = AgentID)
      AND (InstitutionCode IS NULL OR mp.InstitutionCode = InstitutionCode)
      AND (MinID IS NULL OR mp.MinID = MinID)
    ORDER BY mp.AgentName;
END
