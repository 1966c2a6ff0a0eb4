-- Reversal requests the agencies approved, awaiting the board's approval (PayerAssmtReversalHarmApp).
CREATE OR REPLACE PROCEDURE usp_PayerAssReposReversalApprovalForGeneral(IN InstitutionCode INT)
BEGIN
    SELECT a.AssReposID, a.AssReposRefNo, a.HarmRequest, m.MinistryCode, a.ReversalComment, ty.Year, a.Total, a.AgentName,
           a.AgentUTIN, a.MinID, m.MinName, a.IsApproved, a.AgentID, a.ReversalTypeID AS ReversalTypeId, a.ReversalType
    FROM AssessRepository a
    JOIN TaxYear ty ON ty.TaxYearID = a.TaxYearID
    LEFT JOIN Ministry m ON m.MinID = a.MinID
    WHERE a.ReversalRequest = 1 AND a.HarmRequest = 1 AND a.IsReversed = 0
      AND (InstitutionCode IS NULL OR a.InstitutionCode = InstitutionCode)
    ORDER BY a.AssReposID;
END
