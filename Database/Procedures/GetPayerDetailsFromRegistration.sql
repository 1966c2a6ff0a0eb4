CREATE OR REPLACE PROCEDURE GetPayerDetailsFromRegistration(IN AgentUtin VARCHAR(50), IN InstitutionCode INT,
    IN AppName VARCHAR(50), OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    -- The payer as the central registry (the registration service's database) holds it (ViewAbsorbPayer's update
    -- from the registry). ErrID > 0: found.
    SELECT r.TaxAgentTIN, r.OrganizationName, r.Address, r.Email, r.Phone, r.BusinessTypeID, r.BusinessTypeName,
           r.LgaID, r.LgaName, r.MerchantCode, r.RequestForModification
    FROM CMBS_Service.Registration r
    WHERE r.TaxAgentTIN = AgentUtin;
    IF FOUND_ROWS() > 0 THEN
        SET ErrID = 1, ErrMsg = 'Payer found at the registry.';
    ELSE
        SET ErrID = 0, ErrMsg = 'Payer not found at the central registry.';
    END IF;
END
