CREATE OR REPLACE PROCEDURE usp_SelectPayaYetAsst(IN InstitutionCode INT, IN MinID INT)
BEGIN
    -- Payers awaiting assessment (PayerAwaitingAsst, ~/AwaitingPayer): approved live setups, not disabled, in
    -- the agency (MinID 0: every agency of the institution), with no live assessment by that agency for the
    -- current tax year.
    DECLARE curYear VARCHAR(10) DEFAULT CAST(YEAR(CURDATE()) AS CHAR);
    SELECT rps.AgentID, MAX(rps.AgentUTIN) AS AgentUTIN, MAX(rps.AgentName) AS AgentName, rps.MinID,
           MAX(m.MinName) AS MinName, COUNT(*) AS SetupCount,
           CAST(SUM(rps.Amount + rps.UnpaidLiabilities) AS DECIMAL(18,2)) AS Total_Liabilities, curYear AS TaxYear
    FROM RevenuePayerSetup rps
    JOIN Ministry m ON m.MinID = rps.MinID
    WHERE rps.IsApproved = 1 AND rps.IsDeleted = 0 AND rps.Disabled = 0 AND m.InstitutionCode = InstitutionCode
      AND (IFNULL(MinID, 0) = 0 OR rps.MinID = MinID)
      AND NOT EXISTS (SELECT 1 FROM AssessRepository a
                      WHERE a.AgentUTIN = rps.AgentUTIN AND a.MinID = rps.MinID AND a.TaxYear = curYear
                        AND a.IsDeleted = 0 AND a.IsReversed = 0)
    GROUP BY rps.AgentID, rps.MinID
    ORDER BY AgentName;
END
