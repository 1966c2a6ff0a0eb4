-- The modules that user levels are granted.
INSERT INTO Panels (PanelID, PanelName, Description, IsHarmonized)
VALUES (1, 'User Administration', 'Users, profiles, modules and logs', 1),
       (2, 'Revenue Setup', 'Revenue heads, categories, locations and rates', 0),
       (3, 'Payer Setup', 'Payer registration, setup and approval', 0),
       (4, 'Assessment', 'Raising, approving and revising assessments', 0),
       (5, 'Demand Notice', 'Harmonized demand notices', 1),
       (6, 'Payments', 'Normalization, ledger and clearance', 1),
       (7, 'Reports', 'Payment and assessment reports', 1);
