CREATE OR REPLACE PROCEDURE SelectSingleAssTransForPayment(IN InstitutionCode INT)
BEGIN
    -- The items of the institution's approved assessments not opened for payment yet
    -- (ServiceScheduler.TriggerSelectSingleAssTransForPayment groups them by ParentAssRefNo, the assessment).
    SELECT a.AssReposRefNo AS ParentAssRefNo, d.RevenueRefNo AS ItemRefNo, a.AgentName AS PayerName,
           IFNULL(v.PhoneNO, '') AS Telephone, IFNULL(v.PresentAddress, '') AS Address,
           IFNULL(d.Total_Liabilities, 0) AS Amount,
           CONCAT(IFNULL(d.Alias, ''), ' of ', IFNULL(d.RevenueName, ''), ' ', IFNULL(a.TaxYear, '')) AS Narration,
           d.RevenueCode, d.RevenueName,
           CONCAT('Assessment ', a.AssReposRefNo, ' of ', IFNULL(v.MinName, ''), ' for ', IFNULL(a.TaxYear, '')) AS AsstNarration
    FROM AssessRepository a
    JOIN VwApproveAsstForOnline v ON v.AssReposID = a.AssReposID
    JOIN PayerAssessDetails d ON d.AssReposID = a.AssReposID AND d.IsDeleted = 0 AND d.IsReversed = 0
    WHERE a.InstitutionCode = InstitutionCode AND a.IsApproved = 1 AND a.IsReversed = 0 AND a.IsDeleted = 0
      AND a.IsPushedForPayment = 0 AND a.AssReposRefNo IS NOT NULL
    ORDER BY a.AssReposID, d.PayerAssDetailID;
END
