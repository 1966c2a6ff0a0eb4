-- The live rates of an agency: each rate setup's amount at each location, with the agency's name.
CREATE OR REPLACE PROCEDURE BindDetailsOfMDAWithRates(IN MinID BIGINT)
BEGIN
    SELECT v.MinID, v.MinName, v.RevenueID, v.RevenueName, v.RevenueCode, v.RevdespID, v.Alias,
           v.CategoryName, v.CategoryType, v.FrequencyName, v.LocationName, IFNULL(v.Amount, 0) AS Amount,
           CASE WHEN v.IsApprovedForLocal = 1 THEN 'Approved' ELSE 'Awaiting approval' END AS Status
    FROM VwRevCatTypeLocComp v
    WHERE v.IsDeleted = 0 AND v.MinID = MinID
    ORDER BY v.RevenueName, v.Alias, v.LocationName;
END
