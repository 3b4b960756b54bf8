/*
 * Checks that the SQL Server database has a FILESTREAM filegroup and file, and that its document
 * table has `_FileGuid` and a FILESTREAM-backed `_FSDaten` column. The document table is
 * `GBDokumentInfo` if it exists, otherwise `GBDokument`. `RepairFilestream` stores the connector
 * in a field that the private check helpers read, so those helpers only work after it has been
 * set. It recreates the transfer object, runs a script that adds whatever is missing, then
 * rebuilds `_FSDaten` if the column is not yet FILESTREAM. `RepairVolltextSuche` works on its own
 * and only drops fulltext from `GBDokument`.
 */
using VELVORA.Core.Contracts.Data;
using VELVORA.Core.Data;
using VELVORA.Core.Data.Queries;
using VELVORA.GEObüro.Data.Queries;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;

namespace VELVORA.DBAdmin
{
	/// <summary>
	/// Reparatur für die Datenbank
	/// </summary>
	public class DatabaseRepairer
	{
		/// <summary>
		/// Set only by `RepairFilestream`; `RepairVolltextSuche` uses its own parameter instead of
		/// this field.
		/// </summary>
		private IDbConnector connector;
		/// <summary>
		/// `nameof` gives the plain table names "GBDokument" and "GBDokumentInfo", which are put
		/// straight into the SQL text.
		/// </summary>
		private const string gbdokument = nameof(GBDokument);
		private const string gbdokumentInfo = nameof(GBDokumentInfo);

		/// <summary>
		/// Repariert die Datenbank / fügt ggf. ein neues Filestream hinzu
		/// </summary>
		public void RepairFilestream(IDbConnector connector)
		{
			// Must come before the helper calls below, because they all read this field.
			this.connector = connector;
			// Runs outside the try, so an OleDb error here is not translated into the message
			// below.
			connector.ExecuteNonQuery(GBMigration.RecreateDatenFsDatenTransfer());
			var sql = GetRepairFilestream();

			try
			{
				// Every step in the script checks whether its object already exists, so a second
				// run skips work that is already done.
				connector.ExecuteNonQuery(sql);
				// Picks the same table that the script chose when it added `_FSDaten`.
				if (ExistsGBDokumentInfo())
				{
					if (!IsFilestreamBoundToFSDaten(gbdokumentInfo))
						AddFilestreamToExistingColumn(gbdokumentInfo);
				}
				else
				{
					if (!IsFilestreamBoundToFSDaten(gbdokument))
						AddFilestreamToExistingColumn(gbdokument);
				}
			}
			catch (OleDbException ex)
			{
				// Only the first error in the collection is checked for this code.
				if (ex.Errors.Count > 0 && ex.Errors[0].NativeError == 5591)//FILESTREAM feature is disabled.  
					throw new Exception("Die FILESTREAM-Funktion wurde im SQL Server Configuration Manager für den SQL Server noch nicht aktiviert.\nBitte aktivieren Sie die Funktion und starten Sie die Server-Instanz neu, bevor sie die Reparatur erneut durchführen.");

				// Any other OleDb error is passed on without a changed message.
				throw ex;
			}
		}

		private bool ExistsGBDokumentInfo()
		{
			// The outer select over `sys.databases`, filtered to the current database, yields one
			// row; `isnull` turns a missing table into 0, so only an existing table gives 1.
			return connector.ExecuteScalar<int>(
				  $@"select isnull((select top(1) 1 from sys.tables as t where t.name = '{gbdokumentInfo}'),0)
from sys.databases as db where name = (select db_name())") == 1;
		}

		private bool IsFilestreamBoundToFSDaten(string tableName)
		{
			// If `_FSDaten` does not exist, `isnull` gives 0, so a missing column is reported as
			// not bound.
			return connector.ExecuteScalar<int>(
				$@"
select isnull((select top(1) c.is_filestream from sys.columns as c 
where object_name(c.object_id) = '{tableName}' and c.name = '_{nameof(GBDokument.FSDaten)}'),0)
from sys.databases as db where name = (select db_name())") == 1;
		}

		/// <summary>
		/// SQL Server cannot turn an existing column into FILESTREAM, so the data moves to a new
		/// column. The steps are: rename `_FSDaten` to `__FSDaten`, add a new FILESTREAM
		/// `_FSDaten`, copy the data, then drop the old column. The copy must happen before the
		/// drop, or the data is lost.
		/// </summary>
		private void AddFilestreamToExistingColumn(string tableName)
		{
			var commands = new List<string>();
			commands.Add($"sp_RENAME '[{tableName}].[_{nameof(GBDokument.FSDaten)}]', '__{nameof(GBDokument.FSDaten)}' , 'COLUMN'");
			commands.Add($@"ALTER TABLE {tableName}
						ADD [_FSDaten] [varbinary](max) FILESTREAM  NULL");
			commands.Add($@"UPDATE [{tableName}]
						SET [_{nameof(GBDokument.FSDaten)}] = [__{nameof(GBDokument.FSDaten)}]");
			commands.Add($@"ALTER TABLE [{tableName}]
						DROP COLUMN [__{nameof(GBDokument.FSDaten)}]");
			// Each command runs on its own; if one fails, the later ones do not run, and the
			// `__FSDaten` column can remain.
			commands.ForEach(sql => connector.ExecuteNonQuery(sql));
		}

		private string GetRepairFilestream()
		{
			// `@path` is the first database file's physical name with ".mdf" removed, so "X.mdf"
			// gives a FILESTREAM file named "XFiles". A filegroup named after the database plus
			// "FG" is created only when no FILESTREAM filegroup exists. `@fg` then takes the
			// default FILESTREAM filegroup, and the file is added only when `sys.master_files` has
			// no type 2 entry for this database.
			return $@"
declare @db Varchar(255);
set @db = (select db_name());

--Filestream
declare @path Varchar(255);
set @path = (select replace((select top 1 physical_name from sys.database_files),'.mdf',''))

-- FILEGROUP erstellen für Filestream
if not exists(select * from sys.filegroups where type='FD')
begin
	exec('alter database [' + @db + '] add filegroup [' + @db + 'FG] contains filestream');
end

declare @fg Varchar(255);
set @fg = (select name from sys.filegroups where is_default = 1 and type = 'FD');

-- FileStream exist?
if ((select isnull((select top(1) 1 from sys.master_files as mf where mf.database_id = db.database_id and mf.type =2), 0)
from sys.databases as db where Name = (select DB_Name())) <= 0)
begin 
	exec('alter database [' + @db + '] add file (name=[' + @db + 'FS],	filename=''' + @path + 'Files'') to filegroup [' + @fg + '];');
end

-- Wenn nicht GBDokumentInfo existiert, dann VErsion <5.1
if not exists(select * from Information_schema.columns where TABLE_CATALOG = @db and TABLE_NAME = 'GBDOKUMENTINFO') AND not exists(select * from Information_schema.columns where TABLE_CATALOG = @db and TABLE_NAME = 'GBDOKUMENT' and COLUMN_NAME = '_FileGuid')
	alter table dbo.GBDokument add _FileGuid uniqueidentifier not null rowguidcol unique default newid()

-- Wenn nicht GBDokumentInfo existiert, dann VErsion <5.1
if not exists(select * from Information_schema.columns where TABLE_CATALOG = @db and TABLE_NAME = 'GBDOKUMENTINFO') AND not exists(select * from Information_schema.columns where TABLE_CATALOG = @db and TABLE_NAME = 'GBDOKUMENT' and COLUMN_NAME = '_FSDaten')
	alter table dbo.GBDokument add _FSDaten varbinary(max)filestream;

-- Wenn GBDokumentInfo existiert, dann VErsion >= 5.1
if exists(select * from Information_schema.columns where TABLE_CATALOG = @db and TABLE_NAME = 'GBDOKUMENTINFO') AND not exists(select * from Information_schema.columns where TABLE_CATALOG = @db and TABLE_NAME = 'GBDOKUMENTINFO' and COLUMN_NAME = '_FileGuid')
	alter table dbo.GBDokumentInfo add _FileGuid uniqueidentifier not null rowguidcol unique default newid()

-- Wenn GBDokumentInfo existiert, dann VErsion >=5.1
if exists(select * from Information_schema.columns where TABLE_CATALOG = @db and TABLE_NAME = 'GBDOKUMENTINFO') AND not exists(select * from Information_schema.columns where TABLE_CATALOG = @db and TABLE_NAME = 'GBDOKUMENTINFO' and COLUMN_NAME = '_FSDaten')
	alter table dbo.GBDokumentInfo add _FSDaten varbinary(max)filestream;
			";
		}

		/// <summary>
		/// Repariert die Volltextsuche
		/// </summary>
		public void RepairVolltextSuche(IDbConnector connector)
		{
			// Drops the fulltext setup from `GBDokument` only; nothing is created again here.
			var sql = VELVORA.Core.Data.Queries.Database.DropFulltextFrom(gbdokument);
			connector.ExecuteNonQuery(sql);
		}
	}
}
