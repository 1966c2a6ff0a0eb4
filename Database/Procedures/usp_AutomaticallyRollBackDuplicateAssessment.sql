-- Rolls back an assessment line raised twice (PendingAsstDetails): the line is deleted (an approved one goes online as
-- reversed), an approved line's outstanding amount is credited back to the payer ledger, and its assessment's totals are worked out again from the lines left
-- (an assessment with none left is deleted too). The rows changed tell the caller it was done.
CREATE OR REPLACE PROCEDURE usp_AutomaticallyRollBackDuplicateAssessment(IN RevenueRefNo VARCHAR(50), IN UserName VARCHAR(100),
    IN UserID INT, OUT ErrMsg VARCHAR(500), OUT ErrID INT)
BEGIN
    DECLARE vDetail BIGINT;
    DECLARE vRepos BIGINT;
    DECLARE vApproved TINYINT(1);
    DECLARE vOutstanding DECIMAL(18,2);
    DECLARE vUtin VARCHAR(50);
    DECLARE vMerchant VARCHAR(50);
    DECLARE vMinID INT;
    DECLARE vRef VARCHAR(50);
    DECLARE vName VARCHAR(200);
    SELECT d.PayerAssDetailID, d.AssReposID, d.IsApproved, IFNULL(d.OutStandingLiabilities, 0), d.AgentUTIN,
           CAST(d.InstitutionCode AS CHAR), d.MinID, d.AssReposRefNo, d.RevenueName
    INTO vDetail, vRepos, vApproved, vOutstanding, vUtin, vMerchant, vMinID, vRef, vName
    FROM PayerAssessDetails d WHERE d.RevenueRefNo = RevenueRefNo AND d.IsDeleted = 0
    ORDER BY d.PayerAssDetailID DESC LIMIT 1;
    IF vDetail IS NULL THEN
        SET ErrID = -1, ErrMsg = CONCAT('No live assessment line ', IFNULL(RevenueRefNo, ''));
    ELSE
        IF vApproved = 1 AND vOutstanding <> 0 THEN
            INSERT INTO PayaPaymentLedger (AgentID, AgentUTIN, AssessmentRefNo, PayerAssDetailID, Narration, Debit, Credit, Balance,
                MinID, MerchantCode, CreatedBy)
            SELECT (SELECT MAX(p.AgentID) FROM Payer p WHERE p.AgentUTIN = vUtin), vUtin, vRef, vDetail,
                   CONCAT('Roll back of duplicate ', IFNULL(vName, '')), 0, vOutstanding,
                   IFNULL((SELECT SUM(l.Debit - l.Credit) FROM PayaPaymentLedger l
                           WHERE l.AgentUTIN = vUtin AND l.MerchantCode = vMerchant AND l.MinID = vMinID
                             AND l.IsDeleted = 0), 0) - vOutstanding,
                   vMinID, vMerchant, UserName;
        END IF;
        UPDATE AssessRepository a
        SET a.TotalAmount = IFNULL((SELECT SUM(x.Amount) FROM PayerAssessDetails x
                                    WHERE x.AssReposID = vRepos AND x.IsDeleted = 0 AND x.PayerAssDetailID <> vDetail), 0),
            a.UnpaidLiabilities = IFNULL((SELECT SUM(x.UnpaidLiabilities) FROM PayerAssessDetails x
                                          WHERE x.AssReposID = vRepos AND x.IsDeleted = 0 AND x.PayerAssDetailID <> vDetail), 0),
            a.Total = IFNULL((SELECT SUM(x.Total_Liabilities) FROM PayerAssessDetails x
                              WHERE x.AssReposID = vRepos AND x.IsDeleted = 0 AND x.PayerAssDetailID <> vDetail), 0),
            a.IsDeleted = NOT EXISTS (SELECT 1 FROM PayerAssessDetails x
                                      WHERE x.AssReposID = vRepos AND x.IsDeleted = 0 AND x.PayerAssDetailID <> vDetail),
            a.LastModifiedBy = UserName, a.DateLastmodified = NOW()
        WHERE a.AssReposID = vRepos;
        SET ErrID = 1, ErrMsg = CONCAT('Assessment line ', RevenueRefNo, ' rolled back');
        UPDATE PayerAssessDetails d
        SET d.IsDeleted = 1, d.IsReversed = d.IsApproved, d.IsReversalPushedOnline = 0, d.DeletedBy = UserName,
            d.DateDeleted = NOW()
        WHERE d.PayerAssDetailID = vDetail;
    END IF;
END
