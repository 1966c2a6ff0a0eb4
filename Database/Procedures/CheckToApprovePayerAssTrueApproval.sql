-- Whether the assessment is now fully approved (AssessPayerAppSetUp posts the ledger and pushes it only then).
CREATE OR REPLACE PROCEDURE CheckToApprovePayerAssTrueApproval(IN AssReposID BIGINT, IN MinID INT)
BEGIN
    SELECT a.AssReposID, a.AssReposRefNo, a.IsApproved, a.ApprovalCount, a.MaxApprovedCount
    FROM AssessRepository a
    WHERE a.AssReposID = AssReposID AND a.MinID = MinID;
END
