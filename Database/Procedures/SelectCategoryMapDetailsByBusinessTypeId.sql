CREATE OR REPLACE PROCEDURE SelectCategoryMapDetailsByBusinessTypeId(IN InstitutionCode INT, IN MinId INT, IN BusinessTypeId INT)
BEGIN
    -- The other agencies a payer of this business type must also appear under (CategoryDetailsMap), one MinID each
    -- (LocalizedPayer maps the payer to each).
    SELECT DISTINCT c.MinID, m.MinName
    FROM CategoryDetailsMap c
    JOIN Ministry m ON m.MinID = c.MinID AND m.IsDeleted = 0
    WHERE c.BusinessTypeId = BusinessTypeId AND c.InstitutionCode = InstitutionCode AND c.IsDeleted = 0
      AND c.MinID <> MinId
    ORDER BY c.MinID;
END
