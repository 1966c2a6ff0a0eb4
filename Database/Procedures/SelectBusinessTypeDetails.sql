-- The live business types of a business class.
CREATE OR REPLACE PROCEDURE SelectBusinessTypeDetails(IN BusinessClassId BIGINT)
BEGIN
    SELECT bt.BusinessTypeId, bt.BusinessTypeName, bt.BusinessClassId
    FROM BusinessType bt
    WHERE bt.IsDeleted = 0 AND bt.BusinessClassId = BusinessClassId
    ORDER BY bt.BusinessTypeName;
END
