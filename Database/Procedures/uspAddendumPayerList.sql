-- RegisterAssessment, RegisterAddendumAssessment (PayerServices.AddendumPayer_ListByInstitution): the payers the
-- agency has taken on (MappedPayer), one row each.
CREATE OR REPLACE PROCEDURE uspAddendumPayerList(IN InstitutionCode INT, IN MinID INT)
BEGIN
    SELECT mp.AgentID, mp.AgentName, mp.AgentUTIN, mp.Salutation, mp.Mappedby, mp.MappedDate,
           mp.InstitutionCode, mp.MinID
    FROM MappedPayer mp
    WHERE mp.MinID = MinID AND mp.IsDeleted = 0
      AND (InstitutionCode IS NULL OR mp.InstitutionCode = InstitutionCode)
      AND mp.MappedPayaID = (SELECT MAX(x.MappedPayaID) FROM MappedPayer x
                             WHERE x.AgentID = mp.AgentID AND x.MinID = mp.MinID AND x.IsDeleted = 0)
    ORDER BY mp.AgentName;
END
