-- The active signatory of the state's assessments and notices (the payer setup and assessment pages read the
-- active SignatureId; no page creates one).
INSERT INTO SignatureSettings (InstitutionCode, SignatoryTitle, SignatoryOffice, OfficeAddress, OfficeEmail, OfficePhone, IsActive)
VALUES (1, 'Executive Chairman', 'Board of Internal Revenue', '1 Revenue House, State Capital', 'cmbs@localhost', '08000000000', 1);
