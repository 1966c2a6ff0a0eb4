-- The basis of a payer's assessment in a tax year (PrintBasisOfAssessment): every approved live line, across agencies.
CREATE OR REPLACE PROCEDURE BasisOfAssessmentDetails(IN AgentUTIN VARCHAR(50), IN TaxYear VARCHAR(10))
BEGIN
    SELECT v.AgentName, v.MinName, v.RevenueName, v.CategoryName, v.LocationName, v.Total_Liabilities, v.AmountPaid,
           v.OutStandingLiabilities, v.AssReposRefNo, v.RevenueRefNo, v.TaxYear
    FROM VwAssessmentGenerate v
    JOIN AssessRepository a ON a.AssReposID = v.AssReposID
    WHERE v.AgentUTIN = AgentUTIN AND v.TaxYear = TaxYear AND v.IsApproved = 1 AND a.IsDeleted = 0
    ORDER BY v.MinName, v.PayerAssDetailID;
END
