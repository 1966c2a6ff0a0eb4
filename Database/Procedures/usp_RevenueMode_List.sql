CREATE OR REPLACE PROCEDURE usp_RevenueMode_List(IN RevenueModeID INT)
BEGIN
    SELECT rm.RevenueModeID, rm.RevenueModeName
    FROM RevenueMode rm
    WHERE RevenueModeID IS NULL OR rm.RevenueModeID = RevenueModeID
    ORDER BY rm.RevenueModeID;
END
