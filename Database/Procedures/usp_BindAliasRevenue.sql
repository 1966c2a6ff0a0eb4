-- AssPayerSetUp, AdditionalPayerSetups, SetupPayerForAssemt, ReAssessPayer: the agency's revenue heads that have an
-- approved rate (approved setup with an approved amount at a location).
CREATE OR REPLACE PROCEDURE usp_BindAliasRevenue(IN InstitutionCode INT, IN MinID INT)
BEGIN
    SELECT DISTINCT v.RevenueID, v.RevenueName
    FROM VwRevCatTypeLocComp v
    WHERE v.MinID = MinID AND v.InstitutionCode = InstitutionCode
      AND v.IsApproved = 1 AND v.IsApprovedForLocal = 1 AND v.IsDeleted = 0
    ORDER BY v.RevenueName;
END
