-- Names a new location of a revenue head (~/RevenueLocation). It waits for MaxAppConstant approvals
-- (~/RevenueLocApp). ErrID 0 is success; -1 a live location of that name already exists for the revenue.
CREATE OR REPLACE PROCEDURE usp_RevenueLocation_Insert(
    IN LocationName VARCHAR(200), IN RevenueName VARCHAR(200), IN Createdby VARCHAR(100), IN CreatedbyID INT,
    IN InstitutionCode INT, IN MinID INT, IN MaxAppConstant INT, IN RevenueID INT,
    OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    IF EXISTS (SELECT 1 FROM RevenueLocation loc
               WHERE loc.RevenueID = RevenueID AND loc.MinID = MinID AND loc.InstitutionCode = InstitutionCode
                 AND loc.IsDeleted = 0 AND loc.LocationName = TRIM(LocationName)) THEN
        SET ErrID = -1;
        SET ErrMsg = CONCAT('The location ', TRIM(LocationName), ' already exists for this revenue');
    ELSE
        INSERT INTO RevenueLocation (LocationName, RevenueID, RevenueName, MinID, InstitutionCode, IsApproved,
            MaxApprovedCount, ApprovalCount, MaxAppConstant, Createdby, CreatedbyID, DateCreated)
        VALUES (TRIM(LocationName), RevenueID, RevenueName, MinID, InstitutionCode, 0,
            GREATEST(IFNULL(MaxAppConstant, 1), 1), 0, IFNULL(MaxAppConstant, 0), Createdby, CreatedbyID, NOW());
        SET ErrID = 0;
        SET ErrMsg = 'Location created successfully and is awaiting approval';
    END IF;
END
