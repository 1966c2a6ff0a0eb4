-- Revenue heads: every revenue job starts from one, and no page adds them (the ~/Revenueheads route names a page
-- that is not in the source). Two of the board's (MinID 1) and two of the Ministry of Commerce's (MinID 2).
INSERT INTO RevenueName (RevenueCode, RevenueName, MinID)
VALUES ('BIR001', 'Development Levy', 1), ('BIR002', 'Business Premises Levy', 1),
       ('MOC001', 'Trade Permit', 2), ('MOC002', 'Market Stall Fee', 2);
