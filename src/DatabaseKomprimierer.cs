using VELVORA.Core.Contracts.Data;
using VELVORA.Core.Data;
using VELVORA.Core.IO;
using VELVORA.GEObüro.Data.Queries;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VELVORA.DBAdmin
{
	/// <summary>
	/// Komprimierer für die Dokumenttabelle mit FS-Daten
	/// </summary>
	public class DatabaseKomprimierer
	{
		/// <summary>
		/// Entpackt die ausgewählten Dokumente
		/// </summary>
		public void DecompressDocuments(IDbConnector connector)
		{
			// The trigger is switched off before any row is read and switched back on in the
			// finally block, so it is re-enabled even when reading the ids or a single document
			// fails.
			DisableTrigger(connector);

			List<string> docs = new List<string>();

			try
			{
				int[] docIds = GetCompressedDokumentIds(connector);

				foreach (int docId in docIds)
				{
					try
					{
						byte[] compressedData = GetDataFromZipFile(connector, docId);
						//blob to zip to blob
						byte[] decompressedData = DecompressFromZip(compressedData);
						WriteToDB(connector, docId, decompressedData);
					}
					catch (Exception ex)
					{
						// A failing document does not stop the loop; its message is collected and
						// the remaining documents are still processed.
						docs.Add(ex.Message);
					}
				}

				// All collected messages are reported together in one exception after the loop, so
				// successfully decompressed documents stay written.
				if (docs.Count > 0)
					throw new Exception(string.Format("Fehler beim Dekomprimieren von {0} Dokument(en)\r\n\r\n{1}", docs.Count, string.Join(Environment.NewLine, docs)));
			}
			finally
			{
				EnableTrigger(connector);
			}
		}

		private void EnableTrigger(IDbConnector connector)
		{
			connector.ExecuteNonQuery(FulltextIndex.EnableTrigger);
		}

		private void DisableTrigger(IDbConnector connector)
		{
			//bei update _FSDaten muss Trigger für Volltextsuche deaktiviert werden
			//über Trigger wird Volltextsuchindex aktualisiert, bei update werden aber ggf. nur FS-Daten geändert und nicht die DotxText-Spalte
			//und Trigger kommt mit der Version aus einem Zombie-Zustand (sieht aktiviert aber ist es nicht) nicht mehr klar
			//(der Zombie-Zustand kommt bei Trigger vom Bulk-update von Tabellen und löscht ggf. die Daten aus der Tabelle)
			connector.ExecuteNonQuery(FulltextIndex.DisableTrigger);
		}

		/// <summary>
		/// Only documents marked Compressed = 1 that have stored FS data and a non-null Dokumenttyp
		/// are selected.
		/// </summary>
		private int[] GetCompressedDokumentIds(IDbConnector connector)
		{
			return DatabaseHelper.GetIdArray(connector, "GBDokumentInfo join DokumentInfoIdsWhereFsDatenExistView d ON GBDokumentInfo.ID=d.#DokumentInfo"
				, "Compressed = 1 AND GBDokumentInfo.Dokumenttyp IS NOT NULL");
		}

		private byte[] DecompressFromZip(byte[] compressedData)
		{
			// A null blob passes through as null instead of reaching the unzip call.
			if (compressedData == null)
				return null;

			return DecompressZip(compressedData);
		}

		private void WriteToDB(IDbConnector connector, int documentId, byte[] data)
		{
			string sql = GBDokumentInfo.UpdateDecompressedFSDaten(documentId);
			connector.ExecuteNonQuery(sql, data);
		}

		private byte[] DecompressZip(byte[] compressedData)
		{
			return Zip.DeCompress(compressedData);
		}

		private byte[] GetDataFromZipFile(IDbConnector connector, int documentId)
		{
			return DatabaseHelper.GetFileData(connector, documentId);
		}
	}
}
