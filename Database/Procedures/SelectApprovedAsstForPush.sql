CREATE OR REPLACE PROCEDURE SelectApprovedAsstForPush(IN InstitutionCode INT, IN AssReposID BIGINT, IN MinID INT)
BEGIN
    -- The approved, live items not online yet (ServiceScheduler.PushApproveAssessment / PushAssessment);
    -- AssReposID and MinID 0 (or NULL) mean every assessment and every agency.
    SELECT v.* FROM VwAsstItemForPush v
    WHERE v.InstitutionCode = InstitutionCode
      AND (IFNULL(AssReposID, 0) = 0 OR v.AssReposID = AssReposID)
      AND (IFNULL(MinID, 0) = 0 OR v.MinID = MinID)
      AND v.IsApproved = 1 AND v.IsDeleted = 0 AND v.RowDeleted = 0 AND v.IsPushedOnline = 0
    ORDER BY v.AssReposID, v.AssItemId;
END
