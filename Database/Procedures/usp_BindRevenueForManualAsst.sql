-- RegisterAssessment, RegisterAddendumAssessment: the agency's live revenue heads, for an assessment typed in by hand.
CREATE OR REPLACE PROCEDURE usp_BindRevenueForManualAsst(IN InstitutionCode INT, IN MinID INT, IN UserId INT)
BEGIN
    SELECT rn.RevenueID, rn.RevenueName
    FROM RevenueName rn
    JOIN Ministry m ON m.MinID = rn.MinID
    WHERE rn.MinID = MinID AND m.InstitutionCode = InstitutionCode AND rn.IsDeleted = 0
    ORDER BY rn.RevenueName;
END
