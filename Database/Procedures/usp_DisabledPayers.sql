CREATE OR REPLACE PROCEDURE usp_DisabledPayers(IN InstitutionCode INT, IN MinID INT)
BEGIN
    -- Payers disabled for assessment (AssessmentInProgress, ~/DisabledPayers), of one agency or, for MinID 0,
    -- of every agency of the institution; with the reason, who disabled them and when.
    SELECT rps.AgentID, MAX(rps.AgentUTIN) AS AgentUTIN, MAX(rps.AgentName) AS AgentName, rps.MinID,
           MAX(m.MinName) AS MinName, COUNT(*) AS SetupCount,
           CAST(SUM(rps.Amount + rps.UnpaidLiabilities) AS DECIMAL(18,2)) AS Total_Liabilities,
           MAX(rps.ReversalComment) AS ReversalComment, MAX(rps.LastModifiedBy) AS DisabledBy,
           MAX(rps.LastDateModified) AS DateDisabled
    FROM RevenuePayerSetup rps
    JOIN Ministry m ON m.MinID = rps.MinID
    WHERE rps.Disabled = 1 AND rps.IsDeleted = 0 AND m.InstitutionCode = InstitutionCode
      AND (IFNULL(MinID, 0) = 0 OR rps.MinID = MinID)
    GROUP BY rps.AgentID, rps.MinID
    ORDER BY AgentName;
END
