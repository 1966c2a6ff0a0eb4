-- Requests the reversal of the payer's selected approved live assessment by the agency: it is taken out (IsDeleted)
-- and awaits approval (ReversalRequest) with the reason and the request type. The rows changed tell the caller it was
-- done (none: a reversal is already pending).
CREATE OR REPLACE PROCEDURE usp_RevisedPayerAssmt_Done(IN AgentID BIGINT, IN InstitutionCode INT, IN MinID INT, IN TaxYear VARCHAR(10),
    IN TaxYearID INT, IN AssReposID BIGINT, IN RevenueRefNo VARCHAR(50), IN AmountPaid DECIMAL(18,2), IN Createdby VARCHAR(100),
    IN ReversalComment VARCHAR(500), IN requestTypeVal INT, IN requestType VARCHAR(100))
BEGIN
    UPDATE AssessRepository a
    SET a.IsDeleted = 1, a.ReversalRequest = 1, a.HarmRequest = 0, a.ReversalComment = ReversalComment,
        a.ReversalTypeID = requestTypeVal, a.ReversalType = requestType, a.DeletedBy = Createdby, a.DateDeleted = NOW()
    WHERE a.AssReposID = AssReposID AND a.AgentID = AgentID AND a.InstitutionCode = InstitutionCode AND a.MinID = MinID
      AND a.IsApproved = 1 AND a.IsDeleted = 0;
    UPDATE PayerAssessDetails d JOIN AssessRepository a ON a.AssReposID = d.AssReposID
    SET d.IsDeleted = 1, d.ReversalRequest = 1, d.HarmRequest = 0, d.ReversalComment = ReversalComment,
        d.DeletedBy = Createdby, d.DateDeleted = NOW()
    WHERE d.AssReposID = AssReposID AND a.ReversalRequest = 1 AND a.IsReversed = 0 AND d.IsDeleted = 0;
END
