INSERT INTO BusinessType (BusinessTypeId, BusinessTypeName, BusinessClassId, InstitutionCode)
VALUES (1, 'Food processing', 1, 1), (2, 'Textiles', 1, 1), (3, 'Retail', 2, 1), (4, 'Wholesale', 2, 1),
       (5, 'Hospitality', 3, 1), (6, 'Transport', 3, 1);
