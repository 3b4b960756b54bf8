/*
 * Checks the rules the jobs rest on: which UDL files are accepted, where the backup job stops or
 * fails and what it leaves on disk, that the recovery model ends SIMPLE after a backup, and how
 * repair and decompression report failures. As in the job tests, dialog answers are scripted
 * before Run, and the shown texts and the database are inspected afterwards.
 */
using System.IO;
using Autofac;
using DevExpress.XtraEditors.Controls;
using VELVORA.DBAdmin.Data;
using Xunit;

namespace DBAdmin.Tests
{
    /// <summary>The rules and error paths the jobs rest on.</summary>
    public class RuleTests : Fixture
    {
        /// <summary>
        /// Only an existing file with extension .udl is accepted, whatever the case of the
        /// extension.
        /// </summary>
        [Theory]
        [InlineData("GEOBüro.udl", true)]
        [InlineData("fehlt.udl", false)]
        [InlineData("GEOBüro.txt", false)]
        [InlineData("GROSS.UDL", true)]
        public void AcceptsOnlyAnExistingUdl(string name, bool accepted)
        {
            var path = Path.Combine(Root, name);
            // fehlt.udl is never created, so that case tests a missing file.
            if (name != "fehlt.udl") File.Copy(Udl, path);
            Run(() =>
            {
                UdlEdit().Text = path;
                Press(UdlEdit(), ButtonPredefines.OK);
                Assert.Equal(accepted, Vm.IsUdlAccepted);
            }, accept: false);
        }

        // The guard "only on the server's machine" is not tested: the stand-in runs in this process
        // and reports Environment.MachineName, which a test cannot change.
        [Theory]
        [InlineData("Abbrechen", "bak", null)]
        [InlineData("Ja Ja Cancel OK", "bak", "Kein Pfad: Es wurde kein Pfad ausgewählt.")]
        [InlineData("Ja Ja @ Nein @ Ja OK Nein", "bak", "Backup wurde erfolgreich erstellt.")]
        [InlineData("Ja Ja @ OK", "/proc", "Fehlende Zugriffsrechte: Das Backup kann wegen fehlender Zugriffsrechte")]
        public void BackupGuards(string answers, string folder, string message)
        {
            var dir = Path.Combine(Root, folder);
            // A stale backup with content "alt" sits in the bak folder; only a successful run may
            // overwrite it.
            var old = Path.Combine(Dir("bak"), Db + ".bak");
            File.WriteAllText(old, "alt");
            // Each word is one dialog answer and "@" marks the folder dialog, given dir; e.g. "Ja
            // Ja @ OK" answers two boxes with Ja, picks /proc, then OK on the rights error.
            foreach (var answer in answers.Split(' '))
            {
                if (answer == "@") Folder(dir);
                else Answer(answer);
            }
            Run(() => Do(Vm.MakeBackupCommand));
            // Without an expected message exactly one box was shown, the one cancelled.
            Assert.True(message == null ? Shown.Count == 1 : Saw(message), string.Join("\n", Shown));
            Assert.Equal(message == "Backup wurde erfolgreich erstellt.", File.ReadAllText(old) != "alt");
            // No case leaves files in temp.
            Assert.Empty(Directory.GetFiles(Path.Combine(Root, "temp")));
        }

        [Fact]
        public void BackupWithoutFilestreamPutsRecoveryModelBack()
        {
            // The first Nein leaves out filestream data, so the backup goes to temp.
            Answer("Nein", "Nein", "OK", "Nein");
            Run(() => Do(Vm.MakeBackupCommand));
            Assert.True(File.Exists(Path.Combine(Root, "temp", Db + ".bak")));
            Assert.Equal("SIMPLE", Scalar("SELECT recovery_model_desc FROM sys.databases WHERE name = ?", Db));
        }

        [Fact]
        public void RepairWithFilestreamFeatureOffNamesConfigurationManager()
        {
            // Access level 0 turns filestream off on the server, so the repair must fail and point
            // to the configuration manager.
            Sql("master", "EXEC sp_configure 'filestream access level', 0");
            Answer("OK");
            Run(() =>
            {
                Do(Vm.VerifyCommand);
                Do(Vm.RepairFsCommand);
                Assert.True(Vm.IsFileStreamFailed);
            });
            Assert.Contains("FILESTREAM-Funktion wurde im SQL Server Configuration Manager", Shown[0]);
        }

        [Fact]
        public void BrokenDocumentIsReportedTheOthersAreDecompressed()
        {
            // Two bytes that form no zip archive make exactly one document fail to decompress.
            Sql(Db, "INSERT INTO GBDokumentInfo ([#Dokument], Dokumenttyp, Compressed, Signatur, _FSDaten) VALUES (3, N'txt', 1, N'', 0x0102)");
            Answer("OK");
            Run(() => Do(Vm.DecompressDocumentsCommand));
            Assert.Contains("Fehler beim Dekomprimieren von 1 Dokument(en)", Shown[0]);
            // The one row still compressed must be the inserted one, ID 5.
            Assert.Equal(5, Count("SELECT ID FROM GBDokumentInfo WHERE Compressed = 1"));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM GBDokumentInfo WHERE Compressed = 1"));
            Assert.Equal(0, Count("SELECT COUNT(*) FROM sys.triggers WHERE is_disabled = 1"));
        }

        [Fact]
        public void EinstellungenPathRewriteAndTagRemoval()
        {
            // Apostrophes in both paths check that the rewrite quotes them in SQL.
            const string source = @"C:\Kunde's GEObüro", target = @"D:\O'Brien\Test";
            // The program folder in the settings is first replaced by source, so the rewrite has
            // source paths to find.
            Sql(Db, "UPDATE GBParameter SET Wert = REPLACE(Wert, ?, ?)", Prog, source);
            Run(() =>
            {
                var repository = Container.Resolve<GBEinstellungsRepository>();
                repository.ReplacePathInDb(Db, source, target);
                repository.RemoveDateiDirektAblage(Db);
            });
            var wert = (string)Scalar("SELECT Wert FROM GBParameter WHERE Name = 'GBEinstellungen'");
            Assert.Contains($"<Vorlagenverzeichnis>{target}\\Vorlagen</Vorlagenverzeichnis>", wert);
            Assert.Contains($"<Dokumentverzeichnis>{target}\\Dokumente</Dokumentverzeichnis>", wert);
            Assert.DoesNotContain("DokumentAblageZiel", wert);
            // The Version parameter is untouched by the rewrite.
            Assert.Equal("5.1", Scalar("SELECT Wert FROM GBParameter WHERE Name = 'Version'"));
        }
    }
}
