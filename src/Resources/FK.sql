-- Fremdschlüssel: one result set per reference column; each row is a reference to a row that does not exist.
SELECT 'GBAuftrag' AS Tabelle, t.ID, '#Adresse' AS Spalte, t.[#Adresse] AS Verweis
FROM GBAuftrag t
WHERE t.[#Adresse] IS NOT NULL AND NOT EXISTS (SELECT 1 FROM GBAdresse r WHERE r.ID = t.[#Adresse]);

SELECT 'GBDokument' AS Tabelle, t.ID, '#Auftrag' AS Spalte, t.[#Auftrag] AS Verweis
FROM GBDokument t
WHERE t.[#Auftrag] IS NOT NULL AND NOT EXISTS (SELECT 1 FROM GBAuftrag r WHERE r.ID = t.[#Auftrag]);

SELECT 'GBDokumentInfo' AS Tabelle, t.ID, '#Dokument' AS Spalte, t.[#Dokument] AS Verweis
FROM GBDokumentInfo t
WHERE t.[#Dokument] IS NOT NULL AND NOT EXISTS (SELECT 1 FROM GBDokument r WHERE r.ID = t.[#Dokument]);
