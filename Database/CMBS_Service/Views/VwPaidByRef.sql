-- What the collection payments paid against each reference (an item, an assessment or a demand notice).
CREATE VIEW VwPaidByRef AS
SELECT AsstReferenceNumber AS RefNo, SUM(Amount) AS Paid, COUNT(*) AS Payments
FROM Payment
WHERE AsstReferenceNumber IS NOT NULL AND AsstReferenceNumber <> ''
GROUP BY AsstReferenceNumber;
