-- Tax years from 2024 to the year the database is loaded in: pages raise assessments in the current year, and some
-- (RevisedPayerAssmt) offer only the newest.
INSERT INTO TaxYear (Year, CreatedBy)
WITH RECURSIVE y AS (SELECT 2024 AS Year UNION ALL SELECT Year + 1 FROM y WHERE Year < YEAR(CURDATE()))
SELECT Year, 'admin' FROM y;
