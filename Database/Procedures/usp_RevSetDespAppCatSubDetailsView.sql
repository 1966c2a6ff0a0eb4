-- The amounts of one rate setup at each location. The agency given must own the setup, unless it is the
-- harmonized agency (the board), which sees every agency's rates.
CREATE OR REPLACE PROCEDURE usp_RevSetDespAppCatSubDetailsView(IN InstitutionCode INT, IN MinID INT, IN RevdespID INT)
BEGIN
    SELECT v.RevLocID, v.RevCatTypeID, v.RevdespID, v.RevenueName, v.Alias, v.CategoryName, v.CategoryType,
           v.LocationID, v.LocationName, IFNULL(v.Amount, 0) AS Amount, v.FrequencyName,
           v.IsApprovedForLocal, v.MinName
    FROM VwRevCatTypeLocComp v
    WHERE v.RevdespID = RevdespID AND v.IsDeleted = 0 AND v.InstitutionCode = InstitutionCode
      AND (v.MinID = MinID OR EXISTS (SELECT 1 FROM Ministry h WHERE h.MinID = MinID AND h.HarmonizedStatus = 1))
    ORDER BY v.LocationName;
END
