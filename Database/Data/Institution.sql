INSERT INTO Institution (InstitutionCode, StateName, StateID, IsDeleted) VALUES (1, 'Demo State', '2501', 0);
