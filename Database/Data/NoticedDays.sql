-- The notice periods (days) a reminder of a demand notice gives; the reminder pages cannot start without one.
INSERT INTO NoticedDays (Days) VALUES (7), (14), (21), (30);
