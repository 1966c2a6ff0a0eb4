-- Index1's funnel for an agency (mincode: its MinID) in a tax year, from the assessment lines: raised (not reversed),
-- approved, put in a demand notice, and fully paid; each stage's assessed (Total_Liabilities) and paid (AmountPaid)
-- amounts. A NULL year or agency (the page method AssItemFunnelValueMinTest sends neither) means every one.
CREATE OR REPLACE PROCEDURE usp_FunnelAssValueGraph(IN TaxYear VARCHAR(10), IN mincode VARCHAR(50))
BEGIN
    SELECT s.ValueId, s.Monthno, IFNULL(TaxYear, '') AS AssTaxyear,
           IFNULL(SUM(x.Total_Liabilities), 0) AS Assessment, IFNULL(SUM(x.AmountPaid), 0) AS Payment
    FROM (SELECT 1 AS ValueId, 'Raised' AS Monthno UNION ALL SELECT 2, 'Approved' UNION ALL SELECT 3, 'Harmonized'
          UNION ALL SELECT 4, 'Paid') s
    LEFT JOIN (SELECT d.Total_Liabilities, d.AmountPaid, d.IsApproved, (a.IsHarmGenerated = 1 OR a.HarmID IS NOT NULL) AS InNotice
               FROM PayerAssessDetails d LEFT JOIN AssessRepository a ON a.AssReposID = d.AssReposID
               WHERE d.IsDeleted = 0 AND d.IsReversed = 0
                 AND (TaxYear IS NULL OR d.TaxYear = TaxYear) AND (mincode IS NULL OR d.MinID = mincode)) x
        ON s.ValueId = 1 OR (x.IsApproved = 1 AND (s.ValueId = 2 OR (s.ValueId = 3 AND x.InNotice)
                                                   OR (s.ValueId = 4 AND x.AmountPaid >= x.Total_Liabilities)))
    GROUP BY s.ValueId, s.Monthno
    ORDER BY s.ValueId;
END
