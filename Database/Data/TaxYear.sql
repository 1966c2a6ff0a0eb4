INSERT INTO TaxYear (Year, CreatedBy) VALUES (2024, 'admin'), (2025, 'admin'), (2026, 'admin'), (2027, 'admin');
