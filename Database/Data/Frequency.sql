-- The pages test FrequencyID 1 (one-off), 2 (annual) and 3 (renewal) by number and compare the names with
-- the appSettings OneOffFee, AnnualFee and RenewalFee.
INSERT INTO Frequency (FrequencyID, FrequencyName, FrequencyInterpretation)
VALUES (1, 'One-Off', 'Charged once, with the first assessment'),
       (2, 'Annual', 'Charged every tax year'),
       (3, 'Renewal', 'Charged when a registration is renewed');
