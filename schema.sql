-- The tables and columns that the pages read.
CREATE TABLE Users (
    UserID INT PRIMARY KEY,
    Class VARCHAR(20),
    FirstName VARCHAR(100),
    LastName VARCHAR(100),
    EmailAddress VARCHAR(255),
    CreateDate DATETIME NOT NULL,
    DonationCount INT NOT NULL DEFAULT 0,
    Donation DECIMAL(10,2) NOT NULL DEFAULT 0
);

CREATE TABLE DialRules (
    CountryID VARCHAR(2) PRIMARY KEY,
    CountryName VARCHAR(100) NOT NULL
);

CREATE TABLE Rulesets (
    ID INT AUTO_INCREMENT PRIMARY KEY,
    UserID INT NOT NULL,
    CountryID VARCHAR(2) NOT NULL,
    RegionID VARCHAR(20),
    GWType VARCHAR(50),
    City VARCHAR(100),
    StateProv VARCHAR(50),
    NPA INT NOT NULL DEFAULT 0,
    NXX INT NOT NULL DEFAULT 0,
    CaribDialing INT NOT NULL DEFAULT 0,
    Date DATETIME NOT NULL,
    SimpleRules INT NOT NULL DEFAULT 0,
    CustomRule VARCHAR(255),
    EnglishRules INT NOT NULL DEFAULT 0,
    Extensions INT NOT NULL DEFAULT 0,
    SevenDigitRules INT NOT NULL DEFAULT 0,
    SIPTrunk INT NOT NULL DEFAULT 0,
    BlockPrem INT NOT NULL DEFAULT 0,
    CallPark INT NOT NULL DEFAULT 0,
    CallParkStart INT,
    CallParkEnd INT,
    ExtAccessNum VARCHAR(10),
    CarrierCode VARCHAR(10),
    IntlCarrierCode VARCHAR(10),
    BlockCallIDCode VARCHAR(10),
    BlockCallIDRepl VARCHAR(10),
    Email VARCHAR(255)
);
