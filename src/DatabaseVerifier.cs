/*
 * Runs checks on the database: whether a fulltext index is active, whether document storage uses
 * FILESTREAM, and whether the embedded unique-key and foreign-key SQL scripts return any rows. The
 * key checks write their result sets as HTML tables to a log file. They return true when at least
 * one result set had rows.
 */
using VELVORA.Core.Contracts.Data;
using VELVORA.Core.Data;
using VELVORA.Core.Data.Queries;
using VELVORA.GEObüro.Data.Queries;
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace VELVORA.DBAdmin
{
	/// <summary>
	/// Verifier für die Datenbank
	/// </summary>
	public class DatabaseVerifier
	{
		/// <summary>
		/// Dateiname für FK-Fehler
		/// </summary>
		public const string FkFileName = "FremdschlüsselFehler.htm";

		/// <summary>
		/// Dateiname für UniqueKeys-Fehler
		/// </summary>
		public const string UkFileName = "UniqueKeysFehler.htm";

		/// <summary>
		/// Ob eine Volltextsuche für die Datenbank aktiviert ist
		/// </summary>
		public bool VolltextIndexAktiviert(IDbConnector connector)
		{
			var sql = VELVORA.GEObüro.Data.Queries.Database.SelectTableHasActiveFulltextIndex();
			// Any nonzero count becomes true.
			return Convert.ToBoolean(connector.ExecuteScalar<int>(sql));
		}

		/// <summary>
		/// Prüft, ob der Dokumentenspeicher im FileStream aktiv ist
		/// </summary>
		public bool IsFileStreamActive(IDbConnector connector)
		{
			var sqls = new string[]
			{
				VELVORA.Core.Data.Queries.Database.SelectIsFilestreamActive(),
				VELVORA.Core.Data.Queries.Database.SelectExistsColumnFSDaten(nameof(GBDokument), nameof(GBDokumentInfo), nameof(GBDokumentInfo._FSDaten)),
				VELVORA.Core.Data.Queries.Database.SelectIsFilestreamBoundToFSDaten(nameof(GBDokument), nameof(GBDokumentInfo), nameof(GBDokumentInfo._FSDaten))
			};

			// All three queries must return nonzero. `Any` stops at the first 0, so the queries
			// after it are not run.
			return !sqls.Any(sql => connector.ExecuteScalar<int>(sql) == 0);
		}

		/// <summary>
		/// Prüft die UniqueKeys
		/// </summary>
		public bool UniqueKeys(IDbConnector connector)
		{
			return ExecuteSqlFile(connector, "UK", UkFileName);
		}

		/// <summary>
		/// The resource name is built from the namespace, so "FK" loads
		/// `VELVORA.DBAdmin.Resources.FK.sql`. Each result set of the script fills one `DataTable`.
		/// </summary>
		private bool ExecuteSqlFile(IDbConnector connector, string name, string logFile)
		{
			DataSet data = new DataSet();
			Assembly asm = Assembly.GetExecutingAssembly();
			string resourceName = $"{typeof(DatabaseVerifier).Namespace}.Resources.{name}.sql";
			using (Stream stream = asm.GetManifestResourceStream(resourceName))
			{
				using (StreamReader reader = new StreamReader(stream))
				{
					var sql = reader.ReadToEnd();

					using (OleDbDataAdapter adapter = connector.CreateDataAdapter(sql))
					{
						adapter.Fill(data);
					}
				}
			}

			for (int i = 0; i < data.Tables.Count; i++)
			{
				if (data.Tables[i].Rows.Count == 0)
				{
					// Removing a table shifts the later ones down one place; the `i--` keeps the
					// next table from being skipped.
					data.Tables.RemoveAt(i);
					i--;
				}
			}

			// The log is written on every call and replaces any earlier file with the same name.
			CreateLog(data, logFile);

			// True means the script found rows, that is, errors.
			return data.Tables.Count > 0;
		}

		/// <summary>
		/// Prüft die FremdSchlüssel
		/// </summary>
		public bool FremdSchlüssel(IDbConnector connector)
		{
			return ExecuteSqlFile(connector, "FK", FkFileName);
		}

		private void CreateLog(DataSet data, string name)
		{
			// The file name is relative, so the log lands in the current working directory.
			File.WriteAllText(name ?? "", data.Tables.Count == 0 ? "Keine Fehler" : CreateHtmlTables(data));
		}

		private string CreateHtmlTables(DataSet data)
		{
			StringBuilder result = new StringBuilder();
			foreach (DataTable table in data.Tables)
			{
				// Each result set becomes its own table: a header row of column names, then one
				// row per data row.
				result.Append("<table>");

				result.Append("<tr>");
				for (int i = 0; i < table.Columns.Count; i++)
				{
					result.Append("<td>" + table.Columns[i].ColumnName + "</td>");
				}
				result.Append("</tr>");
				for (int j = 0; j < table.Rows.Count; j++)
				{
					result.Append("<tr>");
					for (int i = 0; i < table.Columns.Count; i++)
					{
						result.Append(string.Format("<td>{0}</td>", table.Rows[j][i]));
					}
					result.Append("</tr>");
				}
				result.Append("</table>");
			}
			return result.ToString();
		}
	}
}
