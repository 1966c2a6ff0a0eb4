-- Per payer of the institution assessed in the tax year: how many agencies are expected to assess it (its approved live
-- payer setups and mappings) and how many have (approved live assessments) (PayerAsstNofifications).
CREATE OR REPLACE PROCEDURE usp_PayerAvalPlusMinsAsstCount(IN InstitutionCode INT, IN TaxYear VARCHAR(10))
BEGIN
    SELECT a.AgentUTIN, MAX(a.AgentName) AS AgentName,
           (SELECT COUNT(*) FROM (SELECT rps.AgentUTIN, rps.MinID FROM RevenuePayerSetup rps
                                  WHERE rps.InstitutionCode = InstitutionCode AND rps.IsApproved = 1 AND rps.IsDeleted = 0
                                    AND rps.Disabled = 0
                                  UNION
                                  SELECT mp.AgentUTIN, mp.MinID FROM MappedPayer mp
                                  WHERE mp.InstitutionCode = InstitutionCode AND mp.IsDeleted = 0) e
            WHERE e.AgentUTIN = a.AgentUTIN) AS ExpectedMinAsst,
           COUNT(DISTINCT CASE WHEN a.IsApproved = 1 THEN a.MinID END) AS AvailableMinAsst
    FROM AssessRepository a
    WHERE a.InstitutionCode = InstitutionCode AND a.TaxYear = TaxYear AND a.IsDeleted = 0
    GROUP BY a.AgentUTIN
    ORDER BY AgentName;
END
