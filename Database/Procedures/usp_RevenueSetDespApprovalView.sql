-- The live rate setups of a revenue head of an agency, one row per setup and category type, with the ids
-- the edit page (~/RevenueModify) takes over.
CREATE OR REPLACE PROCEDURE usp_RevenueSetDespApprovalView(IN InstitutionCode INT, IN MinID INT, IN RevenueID INT)
BEGIN
    SELECT rd.RevdespID, rd.RevenueID, rn.RevenueName, rd.Alias,
           rc.RevCatTypeID, IFNULL(rc.CategoryID, 0) AS CategoryID, rc.CategoryName, IFNULL(rc.CategTypeID, 0) AS CategTypeID, rc.CategoryType,
           rd.FrequencyID, f.FrequencyName, rd.IsApproved,
           CASE WHEN rd.IsApproved = 1 THEN 'Approved' ELSE 'Awaiting approval' END AS Status,
           rd.Createdby, rd.DateCreated
    FROM RevenueSetUpDescription rd
    JOIN RevenueCatTypeSetupDetails rc ON rc.RevdespID = rd.RevdespID AND rc.IsDeleted = 0
    LEFT JOIN RevenueName rn ON rn.RevenueID = rd.RevenueID
    LEFT JOIN Frequency f ON f.FrequencyID = rd.FrequencyID
    WHERE rd.IsDeleted = 0 AND rd.RevenueID = RevenueID
      AND rd.InstitutionCode = InstitutionCode AND rd.MinID = MinID
    ORDER BY rd.RevdespID, rc.RevCatTypeID;
END
