-- The state's active signature: RegisterAddendumAssessment (and the payer setup pages) put its SignatureId on the
-- assessments they raise and cannot raise one without it; the printed notices show it.
INSERT INTO SignatureSettings (SignatureId, InstitutionCode, SignatoryTitle, SignatoryOffice, OfficeAddress, OfficeEmail, OfficePhone, IsActive)
VALUES (1, 1, 'Executive Chairman', 'Board of Internal Revenue', 'Revenue House, Demo State', 'revenue@localhost', '0800000000', 1);
