-- Locations of the agency awaiting approval (~/RevenueLocApp), less those this user has already approved
-- while they wait for further approvals. MinID and InstitutionCode come NULL when not given.
CREATE OR REPLACE PROCEDURE usp_RevenueLocationApproval(IN InstitutionCode INT, IN MinID INT, IN UserID INT)
BEGIN
    SELECT loc.LocationID, loc.LocationName, loc.Createdby, loc.CreatedbyID, loc.DateCreated, loc.IsDeleted,
           loc.MinID, loc.IsApproved, loc.MaxApprovedCount, loc.ApprovalCount, loc.RevenueID, loc.RevenueName
    FROM RevenueLocation loc
    WHERE loc.IsDeleted = 0 AND loc.IsApproved = 0
      AND (InstitutionCode IS NULL OR loc.InstitutionCode = InstitutionCode)
      AND (MinID IS NULL OR loc.MinID = MinID)
      AND NOT EXISTS (SELECT 1 FROM ApprovalDetails ad
                      WHERE ad.LocationID = loc.LocationID AND ad.ApprovalID = UserID
                        AND ad.RecordStatus = 'Pending' AND ad.IsDeleted = 0)
    ORDER BY loc.RevenueName, loc.LocationName;
END
