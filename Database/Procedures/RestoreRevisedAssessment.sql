-- Puts an assessment whose reversal was disapproved back in force, with the reason (the reversal disapprovals call it).
CREATE OR REPLACE PROCEDURE RestoreRevisedAssessment(IN pAssReposID BIGINT, IN pComment VARCHAR(500), IN pBy VARCHAR(100))
BEGIN
    UPDATE AssessRepository a
    SET a.IsDeleted = 0, a.ReversalRequest = 0, a.HarmRequest = 0, a.DeletedBy = NULL, a.DateDeleted = NULL,
        a.LastModifiedBy = pBy, a.DateLastmodified = NOW()
    WHERE a.AssReposID = pAssReposID;
    UPDATE PayerAssessDetails d
    SET d.IsDeleted = 0, d.ReversalRequest = 0, d.HarmRequest = 0, d.ReversalDisapprovedComment = pComment,
        d.DeletedBy = NULL, d.DateDeleted = NULL, d.LastModifiedBy = pBy, d.DateLastmodified = NOW()
    WHERE d.AssReposID = pAssReposID AND d.ReversalRequest = 1;
END
