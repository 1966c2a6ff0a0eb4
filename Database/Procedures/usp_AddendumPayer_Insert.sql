CREATE OR REPLACE PROCEDURE usp_AddendumPayer_Insert(IN AgentID VARCHAR(50), IN AgentName VARCHAR(200), IN AgentUtin VARCHAR(50),
    IN LgaID BIGINT, IN Email VARCHAR(200), IN PhoneNO VARCHAR(50), IN PresentAddress VARCHAR(500),
    IN InstitutionCode VARCHAR(50), IN MinID VARCHAR(50), IN Coybustypecode VARCHAR(50), IN BusinessTypeId BIGINT,
    IN Mappedby VARCHAR(100), IN MappedbyID VARCHAR(50), OUT ErrMsg VARCHAR(1000), OUT ErrID VARCHAR(50))
BEGIN
    -- Takes a payer on for the agency's addendum assessments (LocalizedPayer's Add Map): the agency's own mapping
    -- only, which uspAddendumPayerList lists; no related agencies. ErrID 0: done.
    CALL usp_MappedPayer_Insert(AgentID, AgentName, AgentUtin, LgaID, Email, PhoneNO, PresentAddress, InstitutionCode,
        MinID, Coybustypecode, BusinessTypeId, Mappedby, MappedbyID, ErrMsg, ErrID);
END
