-- The administrator: user name admin, password Admin@123 (Password is HashPasswordHelper.EncodePassword of
-- the password with the salt in VCode).
INSERT INTO UsersInformation (UserID, UserName, Password, VCode, FirstName, LastName, Email, MinID, MinName, StateName,
    InstitutionCode, UserLevelID, ActivationCode, IsEnabled, IsAccountActivated, AccountActivatedDate, EnabledDate,
    MaxAppConstant, IsApproved, MaxApprovedCount, ApprovalCount, CreatedBy, CreatedByID)
VALUES (1, 'admin', 'SNCLww59AZAw+THCFqL73tupsCjYE6Nonh9/EEXGBsVwJZjJff9g/LC+thbhyB9Cy8wpE+G8fDFo3NJUtK7Y+w==', 'Zq8kT3mPw2',
    'System', 'Administrator', 'admin@localhost', 1, 'Board of Internal Revenue', 'Demo State',
    1, 1, UUID(), 1, 1, NOW(), NOW(), 1, 1, 1, 1, 'admin', 1);
