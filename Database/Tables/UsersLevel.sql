-- No UserName or InstitutionCode here: ViewHarmonizedUsers joins UsersInformation with UsersLevel and
-- filters on those names unqualified. UserLevelID is BIGINT because the pages read Field<long>("UserLevelID").
CREATE TABLE UsersLevel (
    UserLevelID BIGINT NOT NULL AUTO_INCREMENT,
    UserLevel VARCHAR(100),
    Description VARCHAR(500),
    IsHarmonized TINYINT(1) NOT NULL DEFAULT 0,
    IsDeleted TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (UserLevelID)
);
