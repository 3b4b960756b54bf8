-- Unique Keys: one result set per key; each row is a value that must be unique but stands more than once.
SELECT 'GBAuftrag' AS Tabelle, 'Nummer' AS Spalte, Nummer AS Wert, COUNT(*) AS Anzahl
FROM GBAuftrag
GROUP BY Nummer
HAVING COUNT(*) > 1;

SELECT 'GBParameter' AS Tabelle, 'Name' AS Spalte, Name AS Wert, COUNT(*) AS Anzahl
FROM GBParameter
GROUP BY Name
HAVING COUNT(*) > 1;
