/*
 * Drives each job of the admin form end to end through its view model and controls, against a SQL
 * Server database the fixture prepares, then checks the result in the database, on disk and in the
 * texts collected in Shown. Each test first scripts the dialogs it expects with Answer, Pick,
 * Folder, Text or Step, then runs the job inside Run, and only afterwards inspects Shown, files
 * and tables. Mail and upload tests start local receiver scripts and stop them in finally blocks,
 * whatever the job does. Tests needing a second database make one by backing up and restoring the
 * working one.
 */
using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Autofac;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using SqlServerStandIn;
using VELVORA.Core.Contracts.Data;
using VELVORA.Core.Contracts.Services;
using VELVORA.Core.Forms.Editors;
using VELVORA.DBAdmin;
using VELVORA.GEObüro.DAL;
using Xunit;

namespace DBAdmin.Tests
{
    /// <summary>One test per job of the program.</summary>
    public class JobTests : Fixture
    {
        /// <summary>
        /// Single throws if the form ever holds a second TabControl, so the tests fail instead of
        /// checking the wrong control.
        /// </summary>
        private TabPage[] Tabs() => All<TabControl>(Form).Single().TabPages.Cast<TabPage>().ToArray();

        [Fact]
        public void Start() => Run(() =>
        {
            // Title order matters: RestoreOrderRefusedByHotline reaches the restore tab by index
            // 2.
            Assert.Equal(new[] { "Reparieren", "Administration", "Wiederherstellen" }, Tabs().Select(t => t.Text));
            // With accept: false no UDL has been accepted yet, and in that state no tab is usable.
            Assert.All(Tabs(), t => Assert.False(t.Enabled));
            Assert.Equal(Udl, UdlEdit().Text);
        }, accept: false);

        [Fact]
        public void ChooseAndAcceptUdl()
        {
            // The second database and its UDL sit in their own folder, so accepting the UDL must
            // switch the connection to that server and catalog.
            var other = Dir("other");
            using (var session = new Session(other, "master")) session.Run("CREATE DATABASE [Anders]");
            var udl = WriteUdl(Path.Combine(other, "anders.udl"), other, "Anders");
            // Pick answers the file dialog that the ellipsis button opens.
            Pick(udl);
            Run(() =>
            {
                Press(UdlEdit(), ButtonPredefines.Ellipsis);
                Assert.Equal(udl, UdlEdit().Text);
                Press(UdlEdit(), ButtonPredefines.OK);
                Assert.All(Tabs(), t => Assert.True(t.Enabled));
                // After OK the database list holds only the catalog named in the chosen UDL.
                Assert.Equal(new[] { "Anders" }, Vm.Datenbanken);
            }, accept: false);
        }

        [Fact]
        public void Verify()
        {
            Run(() =>
            {
                // The seeded database carries faults of all four kinds, so one verify run flags
                // every check and ticks every CheckEdit on the form.
                Do(Vm.VerifyCommand);
                Assert.True(Vm.IsForeignKeysFailed && Vm.IsUniqueKeysFailed && Vm.IsFullTextIndexFailed && Vm.IsFileStreamFailed);
                Assert.All(All<CheckEdit>(Form), c => Assert.True(c.Checked));
            });
            // The HTML reports are written to the program folder and must list the offending
            // values from the seed data.
            var fk = File.ReadAllText(Path.Combine(Prog, DatabaseVerifier.FkFileName));
            Assert.Contains("<td>99</td>", fk);
            Assert.Contains("<td>42</td>", fk);
            Assert.Contains("<td>2024-002</td>", File.ReadAllText(Path.Combine(Prog, DatabaseVerifier.UkFileName)));
            // A plain verify raises no message box.
            Assert.Empty(Shown);
        }

        [Fact]
        public void DetailsReachesErrorBox()
        {
            Answer("OK");
            Run(() =>
            {
                // Details cannot run until a verify has produced a result.
                Assert.False(Vm.FkDetailsCommand.CanExecute());
                Do(Vm.VerifyCommand);
                Do(Vm.FkDetailsCommand);
            });
            // The details end in the error box, whose text starts with the job's title.
            Assert.StartsWith("Datenbank überprüfen: ", Shown.Single());
        }

        [Fact]
        public void MailLogs()
        {
            var mail = Dir("mail");
            // The receiver on port 2626 stores what it gets in the mail folder; the single file
            // there is read below.
            var receiver = Receiver("mailreceiver.py", 2626, mail);
            try
            {
                Run(() =>
                {
                    // Mailing the logs also needs a finished verify.
                    Assert.False(Vm.EmailCommand.CanExecute());
                    Do(Vm.VerifyCommand);
                    Do(Vm.EmailCommand);
                });
            }
            finally
            {
                Stop(receiver);
            }
            var eml = File.ReadAllText(Directory.GetFiles(mail).Single());
            Assert.Contains("support@geobuero.example", eml);
            Assert.Contains(DatabaseVerifier.UkFileName, eml);
            // Exactly two attachments, one of them the unique key report.
            Assert.Equal(2, Regex.Matches(eml, "content-disposition: attachment", RegexOptions.IgnoreCase).Count);
        }

        [Fact]
        public void RepairFilestream()
        {
            // only the filestream is left to fail; after its repair the database is clean
            Sql(Db, "UPDATE GBAuftrag SET [#Adresse] = 1, Nummer = N'2024-003' WHERE ID = 3; DELETE FROM GBDokumentInfo WHERE ID = 4; DROP FULLTEXT INDEX ON GBDokument");
            // Two boxes follow: one after the repair and one after the second verify; their texts
            // are checked in that order below.
            Answer("OK", "OK");
            Run(() =>
            {
                Do(Vm.VerifyCommand);
                Assert.True(Vm.IsFileStreamFailed && !Vm.IsForeignKeysFailed && !Vm.IsUniqueKeysFailed && !Vm.IsFullTextIndexFailed);
                Do(Vm.RepairFsCommand);
                Do(Vm.VerifyCommand);
                Assert.False(Vm.IsFileStreamFailed);
            });
            Assert.Equal(new[] { "Filestream: Reparatur erfolgreich", "Keine Fehler: Es wurden keine Fehler gefunden." }, Shown);
            // The repair leaves exactly one filestream column, and the three documents still
            // holding data keep it.
            Assert.Equal(1, Count("SELECT COUNT(*) FROM sys.columns WHERE name = '_FSDaten' AND is_filestream = 1"));
            Assert.Equal(3, Count("SELECT COUNT(*) FROM GBDokumentInfo WHERE _FSDaten IS NOT NULL"));
        }

        [Fact]
        public void RepairFulltext()
        {
            Answer("OK");
            Run(() =>
            {
                Do(Vm.VerifyCommand);
                Do(Vm.RepairFtCommand);
                // Once run, the repair command can no longer execute.
                Assert.False(Vm.RepairFtCommand.CanExecute());
                Do(Vm.VerifyCommand);
                Assert.False(Vm.IsFullTextIndexFailed);
            });
            Assert.True(Saw("Volltextsuche: Reparatur erfolgreich"));
            // No full text index remains at all, yet the second verify counts the check as passed.
            Assert.Equal(0, Count("SELECT COUNT(*) FROM sys.fulltext_indexes"));
        }

        [Fact]
        public void BackupUploadAndMail()
        {
            string mail = Dir("mail"), upload = Dir("upload"), target = Dir("bak");
            // Mail goes to port 2626 and the upload to port 8199; both receivers write into their
            // own folders.
            var receivers = new[] { Receiver("mailreceiver.py", 2626, mail), Receiver("uploadreceiver.py", 8199, upload) };
            var waitShown = false;
            try
            {
                // Step handles the first form the backup opens: it records whether the wait form
                // is open at that moment and clicks Ja; the chained Answer and Folder calls cover
                // the later dialogs in order.
                Step(f =>
                {
                    waitShown = Application.OpenForms.OfType<WaitForm1>().Any();
                    Click(f, "Ja");
                }).Answer("Ja").Folder(target).Answer("OK", "Ja");
                Run(() => Do(Vm.MakeBackupCommand));
            }
            finally
            {
                Array.ForEach(receivers, Stop);
            }
            // The backup file is named after the database and placed in the chosen folder.
            var bak = Path.Combine(target, Db + ".bak");
            Assert.True(waitShown);
            Assert.True(Saw("Pfad: " + bak));
            // Restoring the file as Pruef proves it is a usable backup holding all three orders.
            Restore(bak);
            Assert.Equal(3, Count("SELECT COUNT(*) FROM [Pruef]..GBAuftrag"));
            // The upload holds one zip whose only entry is the .bak, and the mail carries the link
            // to that zip on the upload receiver.
            var zip = Directory.GetFiles(upload).Single();
            using (var archive = ZipFile.OpenRead(zip)) Assert.Equal(Db + ".bak", archive.Entries.Single().Name);
            Assert.Contains("http://127.0.0.1:8199/kundenupload/" + Path.GetFileName(zip), File.ReadAllText(Directory.GetFiles(mail).Single()));
        }

        [Theory]
        [InlineData("Ja")]
        [InlineData("Nein")]
        public void AnonymousBackup(string withFilestream)
        {
            // The first answer decides whether filestream data goes into the backup; both branches
            // must give the same anonymised result.
            Answer(withFilestream, "Nein", "OK", "Nein");
            Run(() => Do(Vm.MakeAnonymousBackupCommand));
            var bak = Directory.GetFiles(Path.Combine(Root, "temp"), "GEObuero_*.bak").Single();
            Assert.True(Saw("Pfad: " + bak));
            // Only the working database remains afterwards, so whatever the job used while
            // anonymising is gone again.
            Assert.Equal(new[] { Db }, Databases());
            Restore(bak);
            // In the restored copy every address is anonymous, named after its ID with an empty
            // phone, e.g. address 7 must read "Adresse 7"; the source keeps its two addresses with
            // phones and its SIMPLE recovery model.
            Assert.Equal(0, Count("SELECT COUNT(*) FROM [Pruef]..GBAdresse WHERE anonym = 0 OR Name <> CONCAT('Adresse ', ID) OR Telefon <> ''"));
            Assert.Equal(2, Count("SELECT COUNT(*) FROM GBAdresse WHERE anonym = 0 AND Telefon <> ''"));
            Assert.Equal("SIMPLE", Scalar("SELECT recovery_model_desc FROM sys.databases WHERE name = ?", Db));
        }

        [Fact]
        public void RestoreDatabase()
        {
            // Adding a filestream filegroup first makes the backup contain one, so the restore
            // must take its filestream path.
            Sql("master", "ALTER DATABASE [GEObüro] ADD FILEGROUP [GEObüroFG] CONTAINS FILESTREAM; " +
                          "ALTER DATABASE [GEObüro] ADD FILE (NAME = [GEObüroFS], FILENAME = 'GEObüroFiles') TO FILEGROUP [GEObüroFG]");
            var bak = Path.Combine(Root, "voll.bak");
            Sql("master", "BACKUP DATABASE [GEObüro] TO DISK = ?", bak);
            Pick(bak).Answer("OK");
            Run(() => Do(Vm.RestoreDatabaseCommand));
            // The restore creates a new database beside the original instead of overwriting it,
            // named with a suffix of 14 digits.
            var name = Databases().Single(n => n != Db);
            Assert.Matches(@"^GEObüro_Sicherung_\d{14}$", name);
            Assert.True(Saw($"Datenbank {name} wurde mit Filestream wiederhergestellt."));
            Assert.Equal(3, Count($"SELECT COUNT(*) FROM [{name}]..GBAuftrag"));
        }

        [Fact]
        public void Testenvironment()
        {
            // A config file in the program folder must be copied into the new environment.
            File.WriteAllText(Path.Combine(Prog, "GEObüro.exe.config"), "x");
            var parent = Dir("env");
            // the last box: Process.Start(folder) fails under Mono (see README)
            Answer("Ja").Folder(parent).Answer("OK", "OK");
            Run(() => Do(Vm.ErstelleTestumgebungCommand));
            // The job creates exactly one folder, named with a prefix and a 36-character GUID; its
            // UDL carries the same name and the program folder's UDL is not copied.
            var dir = Directory.GetDirectories(parent).Single();
            var name = Path.GetFileName(dir);
            Assert.Matches("^GEObüro_[0-9a-f-]{36}$", name);
            Assert.True(File.Exists(Path.Combine(dir, "GEObüro.exe.config")));
            Assert.False(File.Exists(Path.Combine(dir, "GEOBüro.udl")));
            var udl = File.ReadAllText(Path.Combine(dir, name + ".udl"));
            // The UDL names the new catalog, and its data source line ends with a carriage return.
            Assert.Matches($"(?i)initial catalog={name};", udl);
            Assert.Matches($"(?i)data source={Server}\r", udl);
            Assert.Contains(name, Databases());
            // The copy's settings point the templates into the new folder and drop
            // DokumentAblageZiel, while the source database keeps it.
            var wert = (string)Scalar($"SELECT Wert FROM [{name}]..GBParameter WHERE Name = 'GBEinstellungen'");
            Assert.Contains($"<Vorlagenverzeichnis>{dir}\\Vorlagen</Vorlagenverzeichnis>", wert);
            Assert.DoesNotContain("DokumentAblageZiel", wert);
            Assert.Contains("DokumentAblageZiel", (string)Scalar("SELECT Wert FROM GBParameter WHERE Name = 'GBEinstellungen'"));
            // Shown[2] is the success text and Shown[3] the error box from the final folder open.
            Assert.Contains("erzeugt!", Shown[2]);
            Assert.StartsWith("Datenbank überprüfen: ", Shown[3]);
        }

        [Fact]
        public void TestenvironmentFromUdlOutsideProgramFolder()
        {
            // A UDL outside the program folder must still yield a UDL inside the new environment
            // folder, named after that folder.
            var udl = WriteUdl(Path.Combine(Dir("udl"), "andere.udl"), Server);
            var parent = Dir("env");
            Pick(udl).Answer("Ja").Folder(parent).Answer("OK", "OK");
            Run(() =>
            {
                Press(UdlEdit(), ButtonPredefines.Ellipsis);
                Press(UdlEdit(), ButtonPredefines.OK);
                Do(Vm.ErstelleTestumgebungCommand);
            }, accept: false);
            var name = Path.GetFileName(Directory.GetDirectories(parent).Single());
            Assert.Matches($"(?i)initial catalog={name};", File.ReadAllText(Path.Combine(parent, name, name + ".udl")));
        }

        [Fact]
        public void ResetPassword()
        {
            // A login with a different password must already exist; the job resets it, which
            // PWDCOMPARE checks against the stored hash.
            Sql("master", "CREATE LOGIN [GEObüro] WITH PASSWORD = 'alt'");
            Answer("OK");
            Run(() => Do(Vm.RestorePwCommand));
            Assert.True(Saw("Das Installationspasswort wurde erfolgreich wiederhergestellt."));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM sys.sql_logins WHERE name = N'GEObüro' AND PWDCOMPARE(N'GEObuero#Install1', password_hash) = 1"));
        }

        [Fact]
        public void Connections()
        {
            DataTable table = null;
            // Step receives the connections form, takes its grid's DataTable out and closes the
            // form so the job can finish.
            Step(f =>
            {
                table = (DataTable)All<DataGridView>(f).Single().DataSource;
                f.Close();
            });
            // The open session on master guarantees at least one connection row for master.
            using (new Session(Server, "master"))
            {
                Run(() => Do(Vm.ShowConnectionsCommand));
            }
            Assert.StartsWith("Aktuelle Datenbankzugriffe", Shown.Single());
            Assert.Contains(table.Rows.Cast<DataRow>(), r => (string)r["database_name"] == "master");
        }

        [Fact]
        public void Decompress()
        {
            // Data returns a document's stored bytes; read before the job they are zip archives,
            // kept to compare with the bytes read afterwards.
            var zipped = new[] { Data(1), Data(2) };
            // The job must enable the trigger again; the last assertion finds no disabled trigger.
            Sql(Db, "DISABLE TRIGGER [GBDokumentInfo_Volltext] ON [GBDokumentInfo]");
            Answer("OK");
            Run(() => Do(Vm.DecompressDocumentsCommand));
            Assert.True(Saw("Die Dokumente wurden erfolgreich dekomprimiert."));
            for (var i = 0; i < 2; i++)
            {
                // The first entry of each former archive must equal the document's bytes after
                // decompression.
                using (var archive = new ZipArchive(new MemoryStream(zipped[i])))
                using (var content = new MemoryStream())
                {
                    archive.Entries[0].Open().CopyTo(content);
                    Assert.Equal(content.ToArray(), Data(i + 1));
                }
            }
            Assert.Equal(0, Count("SELECT COUNT(*) FROM GBDokumentInfo WHERE Compressed = 1"));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM sys.triggers WHERE is_disabled = 1"));
        }

        /// <summary>
        /// Builds a second database named Sicherung from a backup of the working one, then deletes
        /// order 1 from the working one so there is an order to restore.
        /// </summary>
        private void BackupDatabase()
        {
            var bak = Path.Combine(Root, "sicherung.bak");
            Sql("master", "BACKUP DATABASE [GEObüro] TO DISK = ?", bak);
            Restore(bak, "Sicherung");
            Sql(Db, "DELETE FROM GBAuftrag WHERE ID = 1");
        }

        [Fact]
        public void RestoreOrderRefusedByHotline()
        {
            BackupDatabase();
            // Ja confirms the restore, the text is a wrong password, OK closes the failure box.
            Answer("Ja").Text("geheim").Answer("OK");
            Run(() =>
            {
                var tab = Tabs()[2];
                ((TabControl)tab.Parent).SelectedTab = tab;
                // The database LookUpEdit is the first one not inside an EditorWrapperControl; its
                // inner ComboBox selects Sicherung.
                var databases = All<LookUpEdit>(Form).First(l => !(l.Parent is EditorWrapperControl));
                var combo = All<ComboBox>(databases).Single();
                combo.SelectedIndex = combo.Items.IndexOf("Sicherung");
                Press(databases, ButtonPredefines.OK);
                var orders = All<ComboBox>(All<EditorWrapperControl>(Form).Single()).Single();
                // Sicherung still holds all three orders, order 1 included.
                Assert.Equal(3, orders.Items.Count);
                orders.SelectedIndex = orders.Items.IndexOf("1 - 2024-001");
                Press("Wiederherstellen", tab);
            });
            Assert.Equal("Wiederherstellung eines Auftrags: Authentifizierung fehlgeschlagen.", Shown.Last());
            // After the refusal order 1 is still missing from the working database.
            Assert.Equal(0, Count("SELECT COUNT(*) FROM GBAuftrag WHERE ID = 1"));
        }

        [Fact]
        public void RestoreTableDataCopiesOrderAndWritesLog()
        {
            BackupDatabase();
            string log = null;
            Run(() =>
            {
                // Calls the restore service directly, with no password prompt, and reads the log
                // the view model kept.
                Container.Resolve<IRestoreTableData>().Restore("Sicherung", "GBAuftrag", 1);
                log = Vm.LogMessage;
            });
            Assert.Equal("Vermessung Lindenweg", Scalar("SELECT Bezeichnung FROM GBAuftrag WHERE ID = 1"));
            Assert.Contains("GBAuftrag", log);
            Assert.Contains("Sicherung", log);
        }

        [Fact]
        public void Log() => Run(() =>
        {
            // The ITrigger<string> from the container feeds the form's log memo.
            Container.Resolve<ITrigger<string>>().Execute("GBAuftrag ID 1 wiederhergestellt");
            var memo = All<MemoEdit>(Form).Single();
            Assert.Contains("GBAuftrag ID 1 wiederhergestellt", memo.Text);
            Vm.AuftragId = 1;
            Press("Log löschen");
            Assert.Equal("", memo.Text);
            Assert.Equal("", Vm.LogMessage);
        });

        [Fact]
        public void Close() => Run(() =>
        {
            // Closing disposes the form.
            Press("Schließen");
            Assert.True(Form.IsDisposed);
        });

        [Fact]
        public void SignDocuments()
        {
            Run(() => Container.Resolve<DatabaseDocumentSigner>().SignDocuments(Container.Resolve<IDbConnector>()));
            for (var id = 1; id <= 3; id++)
            {
                // Each document with data gets the signature of its own bytes.
                Assert.Equal(Crypt.CreateSignature(Data(id)), Scalar("SELECT Signatur FROM GBDokumentInfo WHERE ID = ?", id));
            }
            Assert.Equal("", Scalar("SELECT Signatur FROM GBDokumentInfo WHERE ID = 4"));
        }

        [Fact]
        public void ErrorBox()
        {
            var bak = Path.Combine(Root, "kaputt.bak");
            // A text file posing as a backup makes the restore fail.
            File.WriteAllText(bak, "kein Backup");
            Pick(bak).Answer("OK");
            Run(() =>
            {
                Do(Vm.RestoreDatabaseCommand);
                // While the job runs, no form titled DB-Admin is open.
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.Text == "DB-Admin");
            });
            // Shown[1] holds the error box text, and no new database was left behind.
            Assert.StartsWith("Datenbank überprüfen: ", Shown[1]);
            Assert.Equal(new[] { Db }, Databases());
        }
    }
}
