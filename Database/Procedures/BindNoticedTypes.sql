CREATE OR REPLACE PROCEDURE BindNoticedTypes()
BEGIN
    -- The kinds of reminder of a demand notice (ViewHarmReport, PrintHarmonizedReportReprintView): FR01 prints the
    -- reminder with its notice period, any other the final reminder. DataTextField Description, DataValueField PrCode.
    SELECT t.PrCode, t.Description FROM NoticedTypes t ORDER BY t.PrCode;
END
