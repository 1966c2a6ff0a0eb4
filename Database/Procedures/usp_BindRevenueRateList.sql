-- The live rate setups of an agency, one row per setup with its revenue head, categories and frequency
-- (the amounts per location come from usp_RevSetDespAppCatSubDetailsView).
CREATE OR REPLACE PROCEDURE usp_BindRevenueRateList(IN MinID INT, IN InstitutionCode INT)
BEGIN
    SELECT rd.RevdespID, rd.RevenueID, rn.RevenueName, rn.RevenueCode, rd.Alias,
           GROUP_CONCAT(DISTINCT CONCAT(rc.CategoryName, IF(rc.CategoryType IS NULL OR rc.CategoryType = '', '', CONCAT(' / ', rc.CategoryType)))
                        ORDER BY rc.RevCatTypeID SEPARATOR ', ') AS CategoryName,
           f.FrequencyName, rd.IsApproved,
           CASE WHEN rd.IsApproved = 1 THEN 'Approved' ELSE 'Awaiting approval' END AS Status,
           rd.MinID, m.MinName
    FROM RevenueSetUpDescription rd
    JOIN RevenueName rn ON rn.RevenueID = rd.RevenueID
    JOIN Ministry m ON m.MinID = rd.MinID
    LEFT JOIN RevenueCatTypeSetupDetails rc ON rc.RevdespID = rd.RevdespID AND rc.IsDeleted = 0
    LEFT JOIN Frequency f ON f.FrequencyID = rd.FrequencyID
    WHERE rd.IsDeleted = 0 AND rd.MinID = MinID AND rd.InstitutionCode = InstitutionCode
    GROUP BY rd.RevdespID, rd.RevenueID, rn.RevenueName, rn.RevenueCode, rd.Alias, f.FrequencyName, rd.IsApproved, rd.MinID, m.MinName
    ORDER BY rn.RevenueName, rd.Alias;
END
