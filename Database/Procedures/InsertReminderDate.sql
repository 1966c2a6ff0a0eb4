CREATE OR REPLACE PROCEDURE InsertReminderDate(IN InstitutionCode INT, IN HarmID INT, IN HAssRefNo VARCHAR(50))
BEGIN
    -- A reminder of the harmonized demand notice was printed today (PrintHarmonizedReport, through
    -- ServiceScheduler.InsertReminderDate).
    UPDATE HarmonizedGen h SET h.ReminderDate = NOW()
    WHERE h.HarmID = HarmID AND h.InstitutionCode = InstitutionCode AND h.HAssRefNo = HAssRefNo;
END
