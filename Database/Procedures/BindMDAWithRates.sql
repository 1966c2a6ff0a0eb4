-- The agencies that have live rates, with how many revenue heads, rate setups and location amounts they have.
CREATE OR REPLACE PROCEDURE BindMDAWithRates()
BEGIN
    SELECT v.MinID, m.MinName, m.MinistryCode, m.InstitutionCode,
           COUNT(DISTINCT v.RevenueID) AS RevenueCount, COUNT(DISTINCT v.RevdespID) AS RateCount,
           COUNT(*) AS LocationRateCount
    FROM VwRevCatTypeLocComp v
    JOIN Ministry m ON m.MinID = v.MinID
    WHERE v.IsDeleted = 0
    GROUP BY v.MinID, m.MinName, m.MinistryCode, m.InstitutionCode
    ORDER BY m.MinName;
END
