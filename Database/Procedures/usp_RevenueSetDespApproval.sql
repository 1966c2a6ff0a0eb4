-- Rate setups of the agency awaiting approval (~/RevenueApp): new setups and approved ones with new location
-- amounts, one row per setup, less those this user has already approved while they wait for further
-- approvals. RevLocID is 0: no changed amount is being approved here (see usp_RevDespSetupTrueApproval).
CREATE OR REPLACE PROCEDURE usp_RevenueSetDespApproval(IN UserID INT, IN MinID INT, IN InstitutionCode INT, IN ModuleID INT)
BEGIN
    SELECT rd.RevdespID, rn.RevenueName, rc.CategoryName, rc.CategoryType, f.FrequencyInterpretation,
           rd.RevenueID, 0 AS RevLocID
    FROM RevenueSetUpDescription rd
    JOIN RevenueCatTypeSetupDetails rc ON rc.RevdespID = rd.RevdespID AND rc.IsDeleted = 0
    LEFT JOIN RevenueName rn ON rn.RevenueID = rd.RevenueID
    LEFT JOIN Frequency f ON f.FrequencyID = rd.FrequencyID
    WHERE rd.IsDeleted = 0
      AND (MinID IS NULL OR rd.MinID = MinID)
      AND (InstitutionCode IS NULL OR rd.InstitutionCode = InstitutionCode)
      AND (rd.IsApproved = 0 OR EXISTS (SELECT 1 FROM RevenueLocationSetupDetails rl
                                        WHERE rl.RevdespID = rd.RevdespID AND rl.IsApproved = 0 AND rl.IsDeleted = 0))
      AND NOT EXISTS (SELECT 1 FROM ApprovalDetails ad
                      WHERE ad.RevdespID = rd.RevdespID AND IFNULL(ad.RecordEditedRevLocID, 0) = 0
                        AND ad.ApprovalID = UserID AND ad.RecordStatus = 'Pending' AND ad.IsDeleted = 0)
    ORDER BY rd.RevdespID;
END
