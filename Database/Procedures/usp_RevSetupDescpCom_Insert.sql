-- A new rate setup (~/Revenuesetup, DaRevLocSetUpDetails.RevenueLocationSetupDetails_InsertBulk) in three
-- steps: the setup description (First...), its category and sub-category (Second...), and the amount at each
-- location (Third..., LocationAmtType_Temp: the table-valued parameter as a JSON array of [LocationID, Amount]
-- rows). The setup and its amounts wait for MaxAppConstant approvals (~/RevenueApp). ErrID 0 is success; the
-- new ids come back in RevdespID and RevCatTypeID (0 when nothing was saved).
CREATE OR REPLACE PROCEDURE usp_RevSetupDescpCom_Insert(
    IN FirstRevdespID INT, IN FirstCreatedby VARCHAR(100), IN FirstFrequencyID INT, IN FirstRevenueID INT,
    IN Alias VARCHAR(200), IN FirstMinID INT, IN FirstMaxAppConstant INT, IN FirstInstitutionCode INT,
    IN FirstCreatedByID INT, IN FirstCategoryName VARCHAR(200), IN FirstCategoryNameID INT,
    OUT RevdespID INT, OUT ErrMsg VARCHAR(1000), OUT ErrID INT,
    IN SecondCategoryName VARCHAR(200), IN SecondCategoryType VARCHAR(200), IN SecondCategoryNameID INT,
    IN SecondCategoryTypeID INT, IN SecondCreatedby VARCHAR(100), IN SecondMinID INT, IN SecondCreatedByID INT,
    IN SecondRevenueID INT, IN SecondInstitutionCode INT, OUT RevCatTypeID INT,
    IN ThirdRevLocID INT, IN ThirdCreatedby VARCHAR(100), IN ThirdCreatedByID INT, IN ThirdMaxApprovedCount INT,
    IN ThirdRevenueID INT, IN ThirdInstitutionCode INT, IN LocationAmtType_Temp LONGTEXT)
BEGIN
    SET RevdespID = 0, RevCatTypeID = 0;
    IF EXISTS (SELECT 1 FROM RevenueSetUpDescription rd
               JOIN RevenueCatTypeSetupDetails rc ON rc.RevdespID = rd.RevdespID AND rc.IsDeleted = 0
               WHERE rd.RevenueID = FirstRevenueID AND rd.FrequencyID = FirstFrequencyID AND rd.MinID = FirstMinID
                 AND rd.InstitutionCode = FirstInstitutionCode AND rd.IsDeleted = 0
                 AND rc.CategoryID = SecondCategoryNameID AND rc.CategTypeID = SecondCategoryTypeID) THEN
        SET ErrID = -1;
        SET ErrMsg = 'The selected revenue and its combination has been previously setup';
    ELSEIF IFNULL(JSON_LENGTH(LocationAmtType_Temp), 0) = 0 THEN
        SET ErrID = 4;
        SET ErrMsg = 'There is no approved location to set an amount for';
    ELSE
        INSERT INTO RevenueSetUpDescription (RevenueID, Alias, FrequencyID, MinID, InstitutionCode, IsApproved,
            MaxApprovedCount, ApprovalCount, MaxAppConstant, Createdby, CreatedByID, DateCreated)
        VALUES (FirstRevenueID, Alias, FirstFrequencyID, FirstMinID, FirstInstitutionCode, 0,
            GREATEST(IFNULL(FirstMaxAppConstant, 1), 1), 0, IFNULL(FirstMaxAppConstant, 0), FirstCreatedby,
            FirstCreatedByID, NOW());
        SET RevdespID = LAST_INSERT_ID();

        INSERT INTO RevenueCatTypeSetupDetails (RevdespID, RevenueID, CategoryID, CategoryName, CategTypeID,
            CategoryType, MinID, InstitutionCode, Createdby, CreatedByID, DateCreated)
        VALUES (RevdespID, SecondRevenueID, SecondCategoryNameID, SecondCategoryName, SecondCategoryTypeID,
            SecondCategoryType, SecondMinID, SecondInstitutionCode, SecondCreatedby, SecondCreatedByID, NOW());
        SET RevCatTypeID = LAST_INSERT_ID();

        INSERT INTO RevenueLocationSetupDetails (RevdespID, RevCatTypeID, RevenueID, CategoryID, CategTypeID,
            LocationID, Amount, MinID, InstitutionCode, IsApproved, MaxApprovedCount, ApprovalCount, MaxAppConstant,
            Createdby, CreatedByID, DateCreated)
        SELECT RevdespID, RevCatTypeID, ThirdRevenueID, SecondCategoryNameID, SecondCategoryTypeID,
            t.LocationID, t.Amount, FirstMinID, ThirdInstitutionCode, 0,
            GREATEST(IFNULL(ThirdMaxApprovedCount, 1), 1), 0, IFNULL(ThirdMaxApprovedCount, 0),
            ThirdCreatedby, ThirdCreatedByID, NOW()
        FROM JSON_TABLE(LocationAmtType_Temp, '$[*]' COLUMNS (
            LocationID INT PATH '$[0]',
            Amount DECIMAL(18,2) PATH '$[1]')) t;

        SET ErrID = 0;
        SET ErrMsg = 'Revenue rate setup saved successfully and is awaiting approval';
    END IF;
END
