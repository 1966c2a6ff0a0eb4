-- What each reference a payment can be made against is assessed at: an assessment opened for payment
-- (AssessmentForPayment), an item, an assessment or a demand notice (VwItem). Excess payments are measured with it.
CREATE VIEW VwRefAmount AS
SELECT RefNo, MAX(Amount) AS Amount
FROM (SELECT AssessmentRefNo AS RefNo, TotalAmount AS Amount FROM AssessmentForPayment
      UNION ALL SELECT ItemRefNo, TotalLiabilities FROM VwItem
      UNION ALL SELECT AssReposRefNo, SUM(TotalLiabilities) FROM VwItem GROUP BY AssReposRefNo
      UNION ALL SELECT HAssRefNo, SUM(TotalLiabilities) FROM VwItem WHERE HAssRefNo IS NOT NULL GROUP BY HAssRefNo) r
WHERE RefNo IS NOT NULL
GROUP BY RefNo;
