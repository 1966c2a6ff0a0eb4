-- The rates a payer (AgentID; every payer when it is not given) is set up with for an agency's revenues (MinID;
-- every agency's when it is 0, the "all ministries" choice): one row per live payer setup.
CREATE OR REPLACE PROCEDURE usp_BindPayerRateList(IN MinID INT, IN InstitutionCode INT, IN AgentID BIGINT)
BEGIN
    SELECT p.RevPayerID, p.AgentID, p.AgentUTIN, p.AgentName, p.RevenueID, p.RevenueName, p.Alias,
           p.CategoryName, p.CategoryType, p.Location, p.RevLocAddress, p.Quantity,
           IFNULL(p.Amount, 0) AS Amount, IFNULL(p.Total, 0) AS Total, p.TaxYear,
           CASE WHEN p.IsApproved = 1 THEN 'Approved' ELSE 'Awaiting approval' END AS Status,
           p.MinID, p.MinName
    FROM VwRevenuePayerSetup p
    WHERE p.IsDeleted = 0 AND (MinID = 0 OR p.MinID = MinID) AND p.InstitutionCode = InstitutionCode
      AND (AgentID IS NULL OR p.AgentID = AgentID)
    ORDER BY p.AgentName, p.RevenueName, p.Alias;
END
