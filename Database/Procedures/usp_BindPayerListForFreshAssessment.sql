-- FreshAssessment (PayerServices.Payer_ListByInstsApproved): the payers with an approved, live revenue setup of the
-- agency made for the tax year or before, one row each.
CREATE OR REPLACE PROCEDURE usp_BindPayerListForFreshAssessment(IN MinID INT, IN TaxYear VARCHAR(10))
BEGIN
    SELECT rps.AgentID, MAX(rps.AgentUTIN) AS AgentUTIN, MAX(rps.AgentName) AS AgentName
    FROM RevenuePayerSetup rps
    WHERE rps.MinID = MinID AND rps.IsApproved = 1 AND rps.IsDeleted = 0 AND rps.Disabled = 0
      AND (TaxYear IS NULL OR rps.TaxYear IS NULL OR rps.TaxYear <= TaxYear)
    GROUP BY rps.AgentID
    ORDER BY MAX(rps.AgentName);
END
