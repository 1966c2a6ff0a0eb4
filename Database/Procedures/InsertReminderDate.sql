CREATE OR REPLACE PROCEDURE InsertReminderDate(IN InstitutionCode INT, IN HarmID INT, IN HAssRefNo VARCHAR(50))
BEGIN
    -- A reminder of the harmonized demand notice was printed today (PrintHarmonizedReport, through
    -- ServiceScheduler.InsertReminderDate). The notices are made online (api/Harmonized), so a notice that has no
    -- local row yet gets one here under the online HarmID and reference.
    UPDATE HarmonizedGen h SET h.ReminderDate = NOW()
    WHERE h.HarmID = HarmID AND h.InstitutionCode = InstitutionCode AND h.HAssRefNo = HAssRefNo;
    IF ROW_COUNT() = 0 AND NOT EXISTS (SELECT 1 FROM HarmonizedGen g WHERE g.HarmID = HarmID) THEN
        INSERT INTO HarmonizedGen (HarmID, HAssRefNo, InstitutionCode, ReminderDate) VALUES (HarmID, HAssRefNo, InstitutionCode, NOW());
    END IF;
END
