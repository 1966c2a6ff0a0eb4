-- A few local government areas of institution 1 (the state the app's Data seeds).
INSERT INTO LocalGovt (LgaId, LgaName, InstitutionCode) VALUES
    (1, 'Central', 1),
    (2, 'North', 1),
    (3, 'South', 1),
    (4, 'East', 1),
    (5, 'West', 1);
