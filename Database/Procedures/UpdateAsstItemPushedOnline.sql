CREATE OR REPLACE PROCEDURE UpdateAsstItemPushedOnline(IN ItemRefNo VARCHAR(50))
BEGIN
    -- The online service accepted the item (ServiceScheduler); a reversed item's reversal with it.
    UPDATE PayerAssessDetails d
    JOIN AssessRepository a ON a.AssReposID = d.AssReposID
    SET d.IsPushedOnline = 1,
        d.IsReversalPushedOnline = (d.IsReversalPushedOnline = 1 OR d.IsReversed = 1 OR a.IsReversed = 1)
    WHERE d.RevenueRefNo = ItemRefNo;
END
