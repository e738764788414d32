-- Schema of switch.mdb (Access/Jet 4.0), the database the program opens in its own folder.
-- Only the tables and columns the program's SQL uses. Run each statement in Access (or through
-- Jet OLE DB) on a new, empty switch.mdb.

-- Dial-out lock flag: one row, bz = '6001'; xianbohaoma holds 'true', 'false' or '25'.
CREATE TABLE xianyong (
    xianbohaoma TEXT(10),
    bz          TEXT(10)
);
INSERT INTO xianyong (xianbohaoma, bz) VALUES ('false', '6001');

-- Incoming calls.
CREATE TABLE laidian (
    Calling  TEXT(50),
    TalkTime DATETIME,
    usetime  TEXT(8),
    lai      TEXT(10),
    GuiShuDi TEXT(100)
);

-- Call records with their charges (usetime in seconds, price per unit, totalfee in money units).
CREATE TABLE huadan (
    calling   TEXT(50),
    starttime DATETIME,
    endtime   DATETIME,
    calledno  TEXT(50),
    addr      TEXT(100),
    usetime   INTEGER,
    price     DOUBLE,
    totalfee  DOUBLE
);

-- Rates by number prefix: everytime seconds a unit, everyrate hundredths of the money unit.
CREATE TABLE telecode (
    code      TEXT(20),
    everytime INTEGER,
    everyrate INTEGER,
    addr      TEXT(100)
);

-- Mobile number blocks (first seven digits) and where they belong.
CREATE TABLE mobile (
    Mobile   TEXT(7),
    Province TEXT(50),
    City     TEXT(50),
    ISP      TEXT(50)
);
