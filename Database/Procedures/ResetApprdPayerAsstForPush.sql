-- After a category (CategoryID) or one of its sub-categories (CategTypeID) is renamed: the approved, live
-- assessment lines that carry it are marked as not yet sent (IsPushedOnline 0, as SelectApprovedAsstForPush reads it),
-- so that the push of approved assessments (ServiceScheduler.PushApproveAssessment) sends them again. ErrID 1 with the count in ErrMsg.
CREATE OR REPLACE PROCEDURE ResetApprdPayerAsstForPush(IN InstitutionCode INT, IN CategoryID INT, IN CategTypeID INT,
    OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    UPDATE PayerAssessDetails d
    SET d.IsPushedOnline = 0
    WHERE d.InstitutionCode = InstitutionCode AND d.CategoryID = CategoryID
      AND (CategTypeID IS NULL OR d.CategTypeID = CategTypeID)
      AND d.IsApproved = 1 AND d.IsReversed = 0 AND d.IsDeleted = 0;
    SET ErrID = 1, ErrMsg = CONCAT(ROW_COUNT(), ' approved assessment line(s) to send again');
END
