CREATE OR REPLACE PROCEDURE usp_ReclassifyLiability(IN AgentUtin VARCHAR(50), IN MinID INT, OUT ErrMsg VARCHAR(500),
    OUT ErrID INT)
BEGIN
    -- After a modification is approved (PayerSetupModificationApp): the payer's live assessment lines in the
    -- agency that still rest on a setup now modified take the amounts of the setup that replaced it, and their
    -- assessments' totals are summed again. ErrID > 0: done.
    DECLARE nLines INT DEFAULT 0;
    IF NOT EXISTS (SELECT 1 FROM RevenuePayerSetup rps WHERE rps.AgentUTIN = AgentUtin AND rps.MinID = MinID) THEN
        SET ErrID = 0, ErrMsg = 'Payer not found.';
    ELSE
        UPDATE PayerAssessDetails d
        JOIN RevenuePayerSetup prev ON prev.RevPayerID = d.RevPayerID AND prev.Action = 'Modified'
        JOIN RevenuePayerSetup rps ON rps.PreviousRevPayerID = prev.RevPayerID AND rps.IsApproved = 1 AND rps.IsDeleted = 0
        SET d.RevPayerID = rps.RevPayerID, d.RevenueID = rps.RevenueID, d.RevenueName = rps.RevenueName,
            d.Alias = rps.Alias, d.RevdespID = rps.RevdespID, d.CategoryID = rps.CategoryID,
            d.CategoryName = rps.CategoryName, d.CategTypeID = rps.CategTypeID, d.CategoryType = rps.CategoryType,
            d.LocationID = rps.LocationID, d.LocationName = rps.Location, d.RevLocID = rps.RevLocID,
            d.RevLocAddress = rps.RevLocAddress, d.Quantity = rps.Quantity, d.Amount = rps.Amount,
            d.UnpaidLiabilities = rps.UnpaidLiabilities, d.Total_Liabilities = rps.Amount + rps.UnpaidLiabilities,
            d.OutStandingLiabilities = rps.Amount + rps.UnpaidLiabilities - IFNULL(d.AmountPaid, 0),
            d.LastModifiedBy = rps.LastModifiedBy, d.DateLastmodified = NOW()
        WHERE d.AgentUTIN = AgentUtin AND d.MinID = MinID AND d.IsDeleted = 0 AND d.IsReversed = 0;
        SET nLines = ROW_COUNT();
        UPDATE AssessRepository a
        JOIN (SELECT x.AssReposID, SUM(x.Amount) AS Amount, SUM(x.UnpaidLiabilities) AS Unpaid
              FROM PayerAssessDetails x WHERE x.IsDeleted = 0 GROUP BY x.AssReposID) s ON s.AssReposID = a.AssReposID
        SET a.TotalAmount = s.Amount, a.UnpaidLiabilities = s.Unpaid, a.Total = s.Amount + s.Unpaid
        WHERE a.AgentUTIN = AgentUtin AND a.MinID = MinID AND a.IsDeleted = 0 AND a.IsReversed = 0;
        SET ErrID = 1, ErrMsg = CONCAT(nLines, ' assessment line(s) of the payer reclassified.');
    END IF;
END
