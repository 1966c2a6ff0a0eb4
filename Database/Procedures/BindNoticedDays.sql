CREATE OR REPLACE PROCEDURE BindNoticedDays()
BEGIN
    -- The notice periods a reminder of a demand notice can give (ViewHarmReport, PrintHarmonizedReportReprintView,
    -- PrintHarmonizedReport): DataTextField Days, DataValueField SN.
    SELECT d.SN, d.Days FROM NoticedDays d ORDER BY d.Days;
END
