-- Business classes and types of payers (as the registration system names them). Nothing in the program adds
-- them; ~/AgencyCategoryMapping maps business types to the agencies their payers must appear under.
INSERT INTO BusinessClass (BusinessClassId, BusinessClassName, InstitutionCode)
VALUES (1, 'Manufacturing', 1), (2, 'Trading', 1), (3, 'Services', 1);
