INSERT INTO MaxApprovalCount (InstitutionCode, AppApprovalCode, AppApprovalCount, Description)
VALUES (1, 'ASSESSMENT', 1, 'Approvals an assessment needs'),
       (1, 'PAYERSETUP', 1, 'Approvals a payer setup needs'),
       (1, 'USERCREATION', 1, 'Approvals a new user needs');
