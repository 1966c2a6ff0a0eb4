CREATE OR REPLACE PROCEDURE usp_SelectFrequencyInterpret(IN InstitutionCode INT, IN MinID INT, IN CategoryID INT,
    IN CategTypeID INT, IN RevenueID INT, IN LocationID INT)
BEGIN
    -- The rate setups (RevdespID) with an approved amount at the location, named by their frequency; the pages keep
    -- that name as the payer setup's Alias, and ReAssessPayer compares it with the appSettings OneOffFee, AnnualFee
    -- and RenewalFee (One-Off, Annual, Renewal) to charge the reversed years.
    SELECT DISTINCT v.RevdespID, v.FrequencyName AS FrequencyInterpretation,
           v.Alias, v.FrequencyID, v.FrequencyName
    FROM VwRevCatTypeLocComp v
    WHERE v.MinID = MinID AND v.IsApproved = 1 AND v.IsApprovedForLocal = 1 AND v.IsDeleted = 0 AND v.RevenueID = RevenueID AND v.CategoryID = CategoryID
      AND IFNULL(v.CategTypeID, 0) = IFNULL(CategTypeID, 0) AND v.LocationID = LocationID
    ORDER BY v.RevdespID;
END
