-- The kinds of reminder of a demand notice: FR01 the reminder with its notice period (the pages test for it),
-- FR02 the final reminder.
INSERT INTO NoticedTypes (PrCode, Description, InstitutionCode) VALUES ('FR01', 'Reminder', 1), ('FR02', 'Final Reminder', 1);
