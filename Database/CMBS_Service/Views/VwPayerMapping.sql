-- Per payer: the number of agencies it is mapped to (ExpectedMinsCount) and its local government.
CREATE VIEW VwPayerMapping AS
SELECT AgentUtin, COUNT(DISTINCT MinCode) AS ExpectedMinsCount, MAX(LgaId) AS LgaId
FROM MappedPayer
GROUP BY AgentUtin;
