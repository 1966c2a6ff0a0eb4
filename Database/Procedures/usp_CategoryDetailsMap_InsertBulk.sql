-- Maps business types (the rows of @CategoryDetailsMap_Temp: BusinessTypeId, BusinessTypeName, a JSON array of
-- rows) of a business class to an agency: payers of those types must appear under it. Types already mapped to
-- the agency are skipped. ErrID 0 with the count in ErrMsg, or -1 when nothing new was mapped.
CREATE OR REPLACE PROCEDURE usp_CategoryDetailsMap_InsertBulk(IN BusinessClassName VARCHAR(200), IN BusinessClassId BIGINT,
    IN MinName VARCHAR(200), IN MinId BIGINT, IN Createdby VARCHAR(100), IN InstitutionCode BIGINT,
    OUT ErrMsg VARCHAR(1000), OUT ErrID INT, IN CategoryDetailsMap_Temp LONGTEXT)
BEGIN
    DECLARE Added INT;
    INSERT INTO CategoryDetailsMap (BusinessClassId, BusinessClassName, BusinessTypeId, BusinessTypeName,
        MinID, MinName, InstitutionCode, Createdby)
    SELECT DISTINCT BusinessClassId, BusinessClassName, t.BusinessTypeId, t.BusinessTypeName,
        MinId, MinName, InstitutionCode, Createdby
    FROM JSON_TABLE(IFNULL(CategoryDetailsMap_Temp, '[]'), '$[*]'
         COLUMNS (BusinessTypeId BIGINT PATH '$[0]', BusinessTypeName VARCHAR(200) PATH '$[1]')) t
    WHERE NOT EXISTS (SELECT 1 FROM CategoryDetailsMap x WHERE x.BusinessTypeId = t.BusinessTypeId
                      AND x.MinID = MinId AND x.IsDeleted = 0);
    SET Added = ROW_COUNT();
    IF Added = 0 THEN
        SET ErrID = -1, ErrMsg = 'No new business type to map: select business types not mapped to this agency yet';
    ELSE
        SET ErrID = 0, ErrMsg = CONCAT(Added, ' business type(s) mapped successfully');
    END IF;
END
