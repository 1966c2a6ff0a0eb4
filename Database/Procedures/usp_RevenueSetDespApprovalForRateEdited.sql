-- Rate setups of the agency with changed amounts awaiting approval (~/ApproveRateModification), one row per
-- setup, less those this user has already approved while they wait for further approvals. RevLocID is the
-- first changed amount (see usp_RevDespSetupTrueApproval).
CREATE OR REPLACE PROCEDURE usp_RevenueSetDespApprovalForRateEdited(IN UserID INT, IN MinID INT, IN InstitutionCode INT, IN ModuleID INT)
BEGIN
    SELECT rd.RevdespID, rn.RevenueName, rc.CategoryName, rc.CategoryType, f.FrequencyInterpretation,
           rd.RevenueID, MIN(t.RevLocID) AS RevLocID
    FROM RevRateSetupEditTemp t
    JOIN RevenueLocationSetupDetails rl ON rl.RevLocID = t.RevLocID AND rl.IsDeleted = 0
    JOIN RevenueSetUpDescription rd ON rd.RevdespID = t.RevdespID AND rd.IsDeleted = 0
    JOIN RevenueCatTypeSetupDetails rc ON rc.RevCatTypeID = t.RevCatTypeID
    LEFT JOIN RevenueName rn ON rn.RevenueID = rd.RevenueID
    LEFT JOIN Frequency f ON f.FrequencyID = rd.FrequencyID
    WHERE t.IsApproved = 0 AND t.IsDeleted = 0
      AND (MinID IS NULL OR t.MinID = MinID)
      AND (InstitutionCode IS NULL OR t.InstitutionCode = InstitutionCode)
      AND NOT EXISTS (SELECT 1 FROM ApprovalDetails ad
                      WHERE ad.RevdespID = rd.RevdespID AND ad.RecordEditedRevLocID > 0
                        AND ad.ApprovalID = UserID AND ad.RecordStatus = 'Pending' AND ad.IsDeleted = 0)
    GROUP BY rd.RevdespID, rn.RevenueName, rc.CategoryName, rc.CategoryType, f.FrequencyInterpretation, rd.RevenueID
    ORDER BY rd.RevdespID;
END
