-- Requests the reversal of every approved live assessment of the payer by the agency up to the tax year: they are
-- taken out (IsDeleted) and await approval (ReversalRequest) with the reason and the request type. The rows changed
-- tell the caller it was done (none: a reversal is already pending).
CREATE OR REPLACE PROCEDURE usp_RevisedPayerAssmtForAllPreviousAssessment(IN AgentID BIGINT, IN InstitutionCode INT, IN MinID INT,
    IN TaxYear VARCHAR(10), IN TaxYearID INT, IN AssReposID BIGINT, IN RevenueRefNo VARCHAR(50), IN AmountPaid DECIMAL(18,2),
    IN Createdby VARCHAR(100), IN ReversalComment VARCHAR(500), IN ReversalTypeId INT, IN ReversalType VARCHAR(100))
BEGIN
    CREATE OR REPLACE TEMPORARY TABLE tmpRevised AS
    SELECT a.AssReposID FROM AssessRepository a
    WHERE a.AgentID = AgentID AND a.InstitutionCode = InstitutionCode AND a.MinID = MinID
      AND CAST(a.TaxYear AS SIGNED) <= CAST(TaxYear AS SIGNED) AND a.IsApproved = 1 AND a.IsDeleted = 0;
    UPDATE AssessRepository a JOIN tmpRevised t ON t.AssReposID = a.AssReposID
    SET a.IsDeleted = 1, a.ReversalRequest = 1, a.HarmRequest = 0, a.ReversalComment = ReversalComment,
        a.ReversalTypeID = ReversalTypeId, a.ReversalType = ReversalType, a.DeletedBy = Createdby, a.DateDeleted = NOW();
    UPDATE PayerAssessDetails d JOIN tmpRevised t ON t.AssReposID = d.AssReposID
    SET d.IsDeleted = 1, d.ReversalRequest = 1, d.HarmRequest = 0, d.ReversalComment = ReversalComment,
        d.DeletedBy = Createdby, d.DateDeleted = NOW()
    WHERE d.IsDeleted = 0;
END
