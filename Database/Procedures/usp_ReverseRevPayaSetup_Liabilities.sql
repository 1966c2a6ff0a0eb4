-- After the board approves a reversal (PayerAssmtReversalHarmApp), for each line of the request: a reversed line's
-- unpaid liabilities go back onto the payer's setup of that rate with the agency, for the next assessment to carry.
-- The page calls it for every line it lists; a line not reversed is left as it is. ErrID 1 either way.
CREATE OR REPLACE PROCEDURE usp_ReverseRevPayaSetup_Liabilities(IN AgentID BIGINT, IN ResdespID BIGINT, IN MinID INT,
    IN AssItemRefNo VARCHAR(50), IN ReversalTypeId INT, IN CreatedBy VARCHAR(100), OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    DECLARE vUnpaid DECIMAL(18,2);
    SELECT IFNULL(d.UnpaidLiabilities, 0) INTO vUnpaid FROM PayerAssessDetails d
    WHERE d.RevenueRefNo = AssItemRefNo AND d.AgentID = AgentID AND d.MinID = MinID AND d.IsReversed = 1
    ORDER BY d.PayerAssDetailID DESC LIMIT 1;
    IF vUnpaid IS NULL THEN
        SET ErrID = 1, ErrMsg = CONCAT('Assessment line ', IFNULL(AssItemRefNo, ''), ' is not reversed; nothing to restore');
    ELSE
        UPDATE RevenuePayerSetup rps
        SET rps.UnpaidLiabilities = vUnpaid, rps.Total = IFNULL(rps.Amount, 0) + vUnpaid,
            rps.LastModifiedBy = CreatedBy, rps.LastDateModified = NOW()
        WHERE rps.AgentID = AgentID AND rps.RevdespID = ResdespID AND rps.MinID = MinID AND rps.IsDeleted = 0;
        SET ErrID = 1, ErrMsg = CONCAT('Liabilities of assessment line ', AssItemRefNo, ' restored to the payer setup');
    END IF;
END
