CREATE OR REPLACE PROCEDURE usp_BindAliasRevenue(IN InstitutionCode INT, IN MinID INT)
BEGIN
    -- Revenue heads of the agency with an approved rate (approved setup and location amount) that payers can be
    -- set up for (the payer setup and assessment pages).
    SELECT DISTINCT v.RevenueID, v.RevenueName
    FROM VwRevCatTypeLocComp v
    WHERE v.MinID = MinID AND v.IsApproved = 1 AND v.IsApprovedForLocal = 1 AND v.IsDeleted = 0
    ORDER BY v.RevenueName;
END
