-- Maps revenue heads (the rows of @RevenueChildMap_Temp: RevenueId, MinId, a JSON array of rows) to a parent
-- agency's revenue head (ParentRevMapId of ParentMinId). Pairs already mapped and the parent revenue itself are
-- skipped. ErrID 0 with the count in ErrMsg, or -1 when nothing new was mapped; RevParMapID is the parent revenue.
CREATE OR REPLACE PROCEDURE usp_RevParentChildMap_InsertBulk(IN ParentMinId INT, IN ParentRevMapId BIGINT,
    IN InstitutionCode INT, IN ParentCreatedbyId BIGINT, IN ChildCreatedbyId BIGINT, OUT RevParMapID INT,
    OUT ErrMsg VARCHAR(1000), OUT ErrID INT, IN RevenueChildMap_Temp LONGTEXT)
proc: BEGIN
    DECLARE Added INT;
    SET RevParMapID = ParentRevMapId;
    IF NOT EXISTS (SELECT 1 FROM RevenueName rn WHERE rn.RevenueID = ParentRevMapId AND rn.MinID = ParentMinId AND rn.IsDeleted = 0) THEN
        SET ErrID = -1, ErrMsg = 'Please select the agency and its revenue name';
        LEAVE proc;
    END IF;
    INSERT INTO RevParentChildMap (RevParMapID, ParentMinID, ChildMinID, RevenueID, RevenueCode, RevenueName,
        InstitutionCode, ParentCreatedbyID, ChildCreatedbyID)
    SELECT DISTINCT ParentRevMapId, ParentMinId, rn.MinID, rn.RevenueID, rn.RevenueCode, rn.RevenueName,
        InstitutionCode, ParentCreatedbyId, ChildCreatedbyId
    FROM JSON_TABLE(IFNULL(RevenueChildMap_Temp, '[]'), '$[*]' COLUMNS (RevenueId INT PATH '$[0]', MinId INT PATH '$[1]')) t
    JOIN RevenueName rn ON rn.RevenueID = t.RevenueId AND rn.MinID = t.MinId AND rn.IsDeleted = 0
    WHERE rn.RevenueID <> ParentRevMapId
      AND NOT EXISTS (SELECT 1 FROM RevParentChildMap x WHERE x.RevParMapID = ParentRevMapId
                      AND x.RevenueID = rn.RevenueID AND x.IsDeleted = 0);
    SET Added = ROW_COUNT();
    IF Added = 0 THEN
        SET ErrID = -1, ErrMsg = 'No new revenue to map: select revenues not mapped yet';
    ELSE
        SET ErrID = 0, ErrMsg = CONCAT(Added, ' revenue(s) mapped successfully');
    END IF;
END
