-- Ids as the appSettings name them: SuperAdmin 1, HarmonizedAdmin 2, AgencyAdmin 3, ProductAdmin 4,
-- UserApprovalLevelId and NonAsstAppUserLevelId 5, UserLevelId 6.
INSERT INTO UsersLevel (UserLevelID, UserLevel, Description, IsHarmonized)
VALUES (1, 'Super Admin', 'Administers every state and agency', 1),
       (2, 'Harmonized Admin', 'Administers the board', 1),
       (3, 'Agency Admin', 'Administers an agency', 0),
       (4, 'Product Admin', 'Sets up revenues and rates', 0),
       (5, 'Approver', 'Approves setups and assessments', 0),
       (6, 'Officer', 'Enters setups and assessments', 0);
