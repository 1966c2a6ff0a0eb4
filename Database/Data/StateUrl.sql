-- The host name that picks the state at sign-in (the sign-in page matches the last labels of the host).
INSERT INTO StateUrl (StateUrlName, InstitutionCode) VALUES ('cmbs.ng', 1);
