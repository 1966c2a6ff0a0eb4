CREATE OR REPLACE PROCEDURE SelectReversedAsstForPush(IN InstitutionCode INT)
BEGIN
    -- The reversed items whose reversal is not online yet (ServiceScheduler.PushPayaAssReversalOnline).
    SELECT v.* FROM VwAsstItemForPush v
    WHERE v.InstitutionCode = InstitutionCode AND v.IsDeleted = 1 AND v.IsReversalPushedOnline = 0
    ORDER BY v.AssReposID, v.AssItemId;
END
