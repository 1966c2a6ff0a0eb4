-- MinID 1 is the board (harmonized agency, appSetting HarmonizedMinistryId); MinID 2 an ordinary agency.
INSERT INTO Ministry (MinID, MinName, MinistryCode, InstitutionCode, HarmonizedStatus, QuantityBase, NonAssBaseSetUp, AssessmentTypeId, EnteredBy)
VALUES (1, 'Board of Internal Revenue', '101', 1, 1, 1, 1, 1, 'admin'),
       (2, 'Ministry of Commerce', '102', 1, 0, 1, 1, 1, 'admin');
