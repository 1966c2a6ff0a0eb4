-- Company business types per agency (usp_BusinessTypeName_InsertBulk, usp_BusTypeApprovalList, usp_BusType*Approval).
CREATE TABLE Coybustype (
    CoybustypeID BIGINT NOT NULL AUTO_INCREMENT,
    Coybustypename VARCHAR(200),
    MinistryCodes VARCHAR(50),
    InstitutionCode INT,
    IsApproved TINYINT(1) NOT NULL DEFAULT 0,
    MaxApprovedCount INT NOT NULL DEFAULT 0,
    ApprovalCount INT NOT NULL DEFAULT 0,
    Createdby VARCHAR(100),
    CreatedbyID INT,
    DateCreated DATETIME DEFAULT CURRENT_TIMESTAMP,
    IsDeleted TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (CoybustypeID)
);
