CREATE OR REPLACE PROCEDURE usp_FilterMappedPayer(IN AgentName VARCHAR(200), IN InstitutionCode INT)
BEGIN
    -- Mapped payers of the institution whose name or UTIN contains the text searched (ViewAbsorbPayer).
    SELECT mp.*, m.MinName, m.MinistryCode
    FROM MappedPayer mp
    JOIN Ministry m ON m.MinID = mp.MinID
    WHERE mp.IsDeleted = 0 AND mp.InstitutionCode = InstitutionCode
      AND (mp.AgentName LIKE CONCAT('%', TRIM(IFNULL(AgentName, '')), '%') OR mp.AgentUTIN = TRIM(AgentName))
    ORDER BY mp.AgentName, m.MinName;
END
