-- The pages filter on FrequencyID 1, 2 and 3 by number, so the seed must keep those ids.
CREATE TABLE Frequency (
    FrequencyID INT NOT NULL AUTO_INCREMENT,
    FrequencyName VARCHAR(100) NOT NULL,
    FrequencyInterpretation VARCHAR(200),
    PRIMARY KEY (FrequencyID)
);
