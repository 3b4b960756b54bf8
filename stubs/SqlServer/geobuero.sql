-- Stand-in for a customer's GEObüro database on SQL Server: the sample that DBAdmin checks.
-- Run it against master of the SQL Server stand-in (it drops and re-creates [GEObüro]):
--   mono SqlServer.exe -S <server folder> -d master -i geobuero.sql
-- The paths in GBEinstellungen start with the placeholder C:\GEObuero; the start script replaces it
-- with the program folder:
--   UPDATE GBParameter SET Wert = REPLACE(Wert, 'C:\GEObuero', '<program folder>') WHERE Name = 'GBEinstellungen'
-- State: the server's FILESTREAM feature is on (access level 2), the database has no FILESTREAM
-- filegroup yet and _FSDaten is a plain varbinary(max); a full-text index on GBDokument; planted errors:
-- GBAuftrag 3 and GBDokumentInfo 4 refer to missing rows, GBAuftrag.Nummer '2024-002' stands twice.
EXEC sp_configure 'filestream access level', 2;
RECONFIGURE;
IF DB_ID(N'GEObüro') IS NOT NULL DROP DATABASE [GEObüro];
CREATE DATABASE [GEObüro];
GO
ALTER DATABASE [GEObüro] SET RECOVERY SIMPLE;
USE [GEObüro];
GO
CREATE TABLE GBParameter (ID int IDENTITY(1,1) CONSTRAINT PK_GBParameter PRIMARY KEY, Name nvarchar(100) NOT NULL, Wert nvarchar(max) NULL);
CREATE TABLE GBAdresse (ID int IDENTITY(1,1) CONSTRAINT PK_GBAdresse PRIMARY KEY, Name nvarchar(100), Vorname nvarchar(100),
    Strasse nvarchar(100), Ort nvarchar(100), Telefon nvarchar(50), EMail nvarchar(100), anonym bit NOT NULL DEFAULT 0);
CREATE TABLE GBAuftrag (ID int IDENTITY(1,1) CONSTRAINT PK_GBAuftrag PRIMARY KEY, Nummer nvarchar(50) NOT NULL,
    Bezeichnung nvarchar(255), [#Adresse] int NULL, Datum datetime NULL);
CREATE TABLE GBDokument (ID int IDENTITY(1,1) CONSTRAINT PK_GBDokument PRIMARY KEY, Name nvarchar(255), DotxText nvarchar(max), [#Auftrag] int NULL);
CREATE TABLE GBDokumentInfo (ID int IDENTITY(1,1) CONSTRAINT PK_GBDokumentInfo PRIMARY KEY, [#Dokument] int NOT NULL,
    Dokumenttyp nvarchar(20), Compressed bit NOT NULL DEFAULT 0, Signatur nvarchar(200), _FSDaten varbinary(max) NULL,
    _FileGuid uniqueidentifier NOT NULL ROWGUIDCOL UNIQUE DEFAULT (newid()));
GO
CREATE VIEW DokumentInfoIdsWhereFsDatenExistView AS SELECT ID AS [#DokumentInfo] FROM GBDokumentInfo WHERE _FSDaten IS NOT NULL;
GO
CREATE TRIGGER [GBDokumentInfo_Volltext] ON [GBDokumentInfo] AFTER INSERT, UPDATE AS
    UPDATE GBDokument SET DotxText = DotxText WHERE ID IN (SELECT [#Dokument] FROM inserted);
GO
CREATE FULLTEXT CATALOG GEObueroKatalog AS DEFAULT;
CREATE FULLTEXT INDEX ON GBDokument (DotxText) KEY INDEX PK_GBDokument;
GO
INSERT INTO GBParameter (Name, Wert) VALUES (N'GBEinstellungen', N'<GBEinstellungen>
  <Programmverzeichnis>C:\GEObuero</Programmverzeichnis>
  <Vorlagenverzeichnis>C:\GEObuero\Vorlagen</Vorlagenverzeichnis>
  <Dokumentverzeichnis>C:\GEObuero\Dokumente</Dokumentverzeichnis>
  <DokumentAblageZiel>C:\GEObuero\Ablage</DokumentAblageZiel>
</GBEinstellungen>');
INSERT INTO GBParameter (Name, Wert) VALUES (N'Version', N'5.1');
INSERT INTO GBAdresse (Name, Vorname, Strasse, Ort, Telefon, EMail, anonym) VALUES
    (N'Müller', N'Hans', N'Lindenweg 3', N'Freiburg', N'0761 123456', N'hans.mueller@example.org', 0),
    (N'Schäfer', N'Anna', N'Bergstraße 12', N'Offenburg', N'0781 98765', N'anna.schaefer@example.org', 0),
    (N'Adresse 3', N'', N'', N'', N'', N'', 1);
INSERT INTO GBAuftrag (Nummer, Bezeichnung, [#Adresse], Datum) VALUES
    (N'2024-001', N'Vermessung Lindenweg', 1, '2024-03-01'),
    (N'2024-002', N'Grenzfeststellung Bergstraße', 2, '2024-03-05'),
    (N'2024-002', N'Lageplan Flurstück 12/3', 99, '2024-03-07');
INSERT INTO GBDokument (Name, DotxText, [#Auftrag]) VALUES
    (N'Aufmaß', N'Aufmaß Flurstück 12/3', 1),
    (N'Anschreiben', N'Sehr geehrte Damen und Herren', 2),
    (N'Protokoll', N'Protokoll der Grenzverhandlung', 3);
-- documents 1 and 2: zip archives holding one file each; 3 uncompressed; 4 without data, its document is missing
INSERT INTO GBDokumentInfo ([#Dokument], Dokumenttyp, Compressed, Signatur, _FSDaten) VALUES
    (1, N'txt', 1, N'', 0x504B030414000000080000606158E2197EF638000000360000000B0000004175666D6173732E747874732C4DCB4D2C2E5670CB292D2A2E294D4DCE563034D237B652702F4ACDAB2A28CDCB2E495530D43551482C4D4B4FCDCBCFCD4DCDD3E30200504B0102140314000000080000606158E2197EF638000000360000000B00000000000000000000008001000000004175666D6173732E747874504B0506000000000100010039000000610000000000),
    (2, N'rtf', 1, N'FEHLT', 0x504B0304140000000800006061585BA1B67644000000440000000900000042726965662E727466AB8E292A49338C49CC2BCE54084ECD2852484F059225A90A2E89B9A9790AA579290A1EA94545A9793A0A897949A9990A29A9450A3E89E9A9053989797A31058945B55C00504B01021403140000000800006061585BA1B676440000004400000009000000000000000000000080010000000042726965662E727466504B05060000000001000100370000006B0000000000),
    (3, N'txt', 0, N'', 0x50726F746F6B6F6C6C20646572204772656E7A76657268616E646C756E6720766F6D2030312E30332E323032342E0A),
    (42, N'pdf', 0, N'', NULL);
