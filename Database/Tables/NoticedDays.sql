-- Choices of notice periods for demand notices (BindNoticedDays: DataTextField Days, DataValueField SN).
CREATE TABLE NoticedDays (
    SN INT NOT NULL AUTO_INCREMENT,
    Days INT NOT NULL,
    PRIMARY KEY (SN)
);
