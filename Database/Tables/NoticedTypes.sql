-- Kinds of printed notice (BindNoticedTypes: DataTextField Description, DataValueField PrCode).
CREATE TABLE NoticedTypes (
    PrCode VARCHAR(50) NOT NULL,
    Description VARCHAR(200),
    InstitutionCode INT,
    PRIMARY KEY (PrCode)
);
