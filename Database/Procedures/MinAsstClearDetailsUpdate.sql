-- A payer's live assessment lines of a tax year, across agencies (PendingAsstDetails), with the payer's address.
CREATE OR REPLACE PROCEDURE MinAsstClearDetailsUpdate(IN AgentUTIN VARCHAR(50), IN InstitutionCode INT, IN TaxYear VARCHAR(10))
BEGIN
    SELECT d.PayerAssDetailID, a.AssReposID, a.AssReposRefNo, d.RevenueRefNo, d.AgentUTIN, d.AgentName,
           COALESCE(NULLIF(p.PresentAddress, ''), a.RevLocAddress) AS PresentAddress, a.MinID, m.MinName,
           d.RevenueName, d.CategoryName, d.LocationName, d.Amount, d.UnpaidLiabilities, d.Total_Liabilities,
           IFNULL(d.AmountPaid, 0) AS AmountPaid, IFNULL(d.OutStandingLiabilities, 0) AS OutStandingLiabilities,
           d.TaxYear, d.IsApproved
    FROM PayerAssessDetails d
    JOIN AssessRepository a ON a.AssReposID = d.AssReposID AND a.IsDeleted = 0
    LEFT JOIN Ministry m ON m.MinID = a.MinID
    LEFT JOIN Payer p ON p.AgentID = (SELECT MAX(x.AgentID) FROM Payer x
                                      WHERE x.AgentUTIN = d.AgentUTIN AND x.InstitutionCode = d.InstitutionCode)
    WHERE d.AgentUTIN = AgentUTIN AND d.InstitutionCode = InstitutionCode AND d.TaxYear = TaxYear AND d.IsDeleted = 0
    ORDER BY m.MinName, d.PayerAssDetailID;
END
