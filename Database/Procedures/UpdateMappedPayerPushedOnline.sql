CREATE OR REPLACE PROCEDURE UpdateMappedPayerPushedOnline(IN MappedPayerId BIGINT)
BEGIN
    -- The online service accepted the mapped payer (ServiceScheduler.PushSelectMappedPayerOnline).
    UPDATE MappedPayer mp SET mp.IsPushedOnline = 1, mp.DatePushedOnline = NOW()
    WHERE mp.MappedPayaID = MappedPayerId;
END
