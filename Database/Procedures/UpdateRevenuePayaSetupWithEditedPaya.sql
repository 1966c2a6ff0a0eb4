CREATE OR REPLACE PROCEDURE UpdateRevenuePayaSetupWithEditedPaya(IN AgentID BIGINT, IN InstitutionCode INT,
    IN AgentUtin VARCHAR(50), OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    -- After a mapped payer is edited (ViewAbsorbPayer): its setups take the edited name and contact. ErrID > 0: done.
    UPDATE RevenuePayerSetup rps
    JOIN MappedPayer mp ON mp.MappedPayaID = (SELECT MAX(x.MappedPayaID) FROM MappedPayer x
                                              WHERE x.AgentUTIN = AgentUtin AND x.InstitutionCode = InstitutionCode
                                                AND x.IsDeleted = 0)
    SET rps.AgentName = mp.AgentName, rps.PhoneNO = mp.PhoneNO, rps.Email = mp.Email
    WHERE rps.AgentUTIN = AgentUtin AND rps.InstitutionCode = InstitutionCode;
    SET ErrID = 1, ErrMsg = CONCAT(ROW_COUNT(), ' payer setup(s) updated.');
END
