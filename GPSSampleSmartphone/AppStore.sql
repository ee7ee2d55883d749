-- The tables of AppStore.sdf, the app's database; the build makes AppStore.sdf from this file.
CREATE TABLE POI (
  Lat_ numeric(18,4),
  Long_ numeric(18,4),
  Name nvarchar(100),
  ROWID uniqueidentifier PRIMARY KEY
);
CREATE TABLE Recipients (
  Email nvarchar(100),
  FileAs nvarchar(100),
  POS int,
  ROWID uniqueidentifier PRIMARY KEY
);
