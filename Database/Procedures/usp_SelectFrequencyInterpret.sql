-- The approved rate setups (RevdespID) for a revenue head, category, sub-category and location, each shown as
-- its alias and frequency; the text becomes the payer setup's Alias.
CREATE OR REPLACE PROCEDURE usp_SelectFrequencyInterpret(IN InstitutionCode INT, IN MinID INT, IN CategoryID INT,
    IN CategTypeID INT, IN RevenueID INT, IN LocationID INT)
BEGIN
    SELECT DISTINCT v.RevdespID, v.FrequencyID,
           CONCAT(IFNULL(v.Alias, v.RevenueName), ' (', IFNULL(v.FrequencyName, ''), ')') AS FrequencyInterpretation
    FROM VwRevCatTypeLocComp v
    WHERE v.IsApproved = 1 AND v.IsApprovedForLocal = 1 AND v.IsDeleted = 0
      AND v.RevenueID = RevenueID AND v.CategoryID = CategoryID AND v.CategTypeID = CategTypeID
      AND v.LocationID = LocationID AND v.MinID = MinID AND v.InstitutionCode = InstitutionCode
    ORDER BY v.RevdespID;
END
