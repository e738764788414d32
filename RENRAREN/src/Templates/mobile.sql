-- Schema of Templates\mobile.mdb (Access/Jet 4.0, opened with a database password): where
-- mobile numbers and area codes belong. Run on a new, empty mobile.mdb.
CREATE TABLE list (
    MobileNumber TEXT(20),
    AreaCode     TEXT(10),
    MobileArea   TEXT(100)
);
