-- Revenue heads of the agency with an approved rate (approved setup and location amount) that payers can
-- be set up for (~/PayerCreate, ~/AdditionalPayerSetup).
CREATE OR REPLACE PROCEDURE usp_BindAliasRevenue(IN InstitutionCode INT, IN MinID INT)
BEGIN
    SELECT DISTINCT v.RevenueID, v.RevenueName
    FROM VwRevCatTypeLocComp v
    WHERE v.IsApproved = 1 AND v.IsApprovedForLocal = 1 AND v.IsDeleted = 0
      AND v.MinID = MinID AND v.InstitutionCode = InstitutionCode
    ORDER BY v.RevenueName;
END
