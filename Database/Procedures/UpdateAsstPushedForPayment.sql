CREATE OR REPLACE PROCEDURE UpdateAsstPushedForPayment(IN InstitutionCode INT, IN AssessmentRefNo VARCHAR(50))
BEGIN
    -- The payment validation service opened the assessment for payment (ServiceScheduler).
    UPDATE AssessRepository a SET a.IsPushedForPayment = 1
    WHERE a.InstitutionCode = InstitutionCode AND a.AssReposRefNo = AssessmentRefNo;
END
