/*
 * Turns the running program's folder and its database into a separate test environment in a folder
 * the user picks. CreateTestenvironment asks for consent and then for a target path. It copies the
 * current directory and backs up and restores the database under a GUID-based name. It then writes
 * a .udl for that database, rewrites stored paths in the new database and opens the result.
 * currentDir is fixed at construction, while targetDir is only set by CreateTargetDirectory, so
 * every copy step depends on that call succeeding first.
 */
using System;
using VELVORA.Core.Contracts;
using VELVORA.Core.Contracts.Data;
using VELVORA.Core.Forms;
using VELVORA.DBAdmin.Data;
using VELVORA.DBAdmin.IO;
using VELVORA.GEObüro.IO;
using System.IO;


namespace VELVORA.DBAdmin.Controller
{
    public class TestenvironmentController
    {
        private readonly IDbConnector connector;
        private readonly DatabaseBackup backup;
        private readonly FolderCopyFactory folderCopyFactory;
        private readonly UdlSelector udlSelector;
        private readonly GBEinstellungsRepository gbEinstellungsRepository;
        private readonly string currentDir;
        private string targetDir;
        private readonly string testenvironmentName;

        public TestenvironmentController(
            IDbConnector connector, 
            DatabaseBackup backup, 
            FolderCopyFactory folderCopyFactory, 
            UdlSelector udlSelector, 
            GBEinstellungsRepository gbEinstellungsRepository)
        {
            this.backup = backup;
            this.folderCopyFactory = folderCopyFactory;
            this.connector = connector;
            this.udlSelector = udlSelector;
            this.currentDir = Directory.GetCurrentDirectory();
            this.gbEinstellungsRepository = gbEinstellungsRepository;

            // A fresh GUID per controller instance gives each run a unique name, which is reused
            // as the subfolder, the restored database name and the .udl file name.
            Guid guid = Guid.NewGuid();
            this.testenvironmentName = $"GEObüro_{guid}";
        }

        /// <summary>
        /// Returns null when the user chose no path, otherwise appends the environment name, e.g.
        /// "D:\Test" becomes "D:\Test\GEObüro_&lt;guid&gt;".
        /// </summary>
        string GetTargetDirOrNull(string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;

            return Path.Combine(path, testenvironmentName);
        }

        public void CreateTestenvironment()
        {
            if (! AskUserPermission())
                return;

            // A null or empty target path counts as a cancellation, so nothing is copied.
            if (! CreateTargetDirectory())
            {
                CancelledByUser();
                return;
            }

            // The folder copy must run before PasseUdlAn, because that step deletes the copied
            // original .udl from targetDir.
            KopiereVerzeichnis();
            KopiereDatenbank(testenvironmentName);
            PasseUdlAn(testenvironmentName);
            gbEinstellungsRepository.ReplacePathInDb(testenvironmentName, currentDir, targetDir);
            gbEinstellungsRepository.RemoveDateiDirektAblage(testenvironmentName);
            ShowDirectory();
        }

        void ShowDirectory()
        {
            var user = new UserCommunicator(null);
            user.Info("GEObüro Testumgebung erstellt!", $"Die GEOBüro Testumgebung wurde unter {targetDir} erzeugt!");
            // Passing a directory path to Process.Start opens it in the shell.
            System.Diagnostics.Process.Start(targetDir);
        }

        void CancelledByUser()
        {
            var user = new UserCommunicator(null);
            user.Info("GEObüro Testumgebung nicht erstellt!", $"Das Erstellen der GEObüro Testumgebung wurde vom Nutzer abgebrochen.");
        }

        bool CreateTargetDirectory()
        {
            var path = folderCopyFactory.GetNewPathFromUser();
            targetDir = GetTargetDirOrNull(path);
            // Only computes targetDir and reports whether the user supplied a path.
            return !string.IsNullOrEmpty(targetDir);
        }

        bool AskUserPermission()
        {
            var user = new UserCommunicator(null);
            return user.Question("GEObüro Testumgebung anlegen", $"Das Anlegen einer GEObüro-Testumgebung kann mehrere Minuten in Anspruch nehmen.\nMöchten Sie fortfahren?", true);
        }

        void KopiereVerzeichnis()
        {
            folderCopyFactory.CopyDir(currentDir, targetDir, true);
        }

        void KopiereDatenbank(string folderName)
        {
            // The source database name is read from the Initial Catalog entry of the currently
            // selected .udl.
            var sourceDatabase = UdlFile.GetParameterFromConnectionString(udlSelector.UdlPath, "Initial Catalog");
            this.backup.CreateAndRestoreBackup(this.connector, sourceDatabase, this.targetDir, folderName ?? "");
        }

        void PasseUdlAn(string databaseName)
        {
            // The new connection file is named after the environment, e.g.
            // "<targetDir>\GEObüro_<guid>.udl".
            var targetFilename = Path.Combine(targetDir, databaseName + ".udl");
            var server = GetDatenbankServername();
            var udlFileName = Path.GetFileName(udlSelector.UdlPath);

            UdlFile.Copy(udlSelector.UdlPath, targetFilename, this.testenvironmentName, server);

            // Removes the file with the selected .udl's name from targetDir, leaving the newly
            // written .udl as the connection file there.
            var targetFilePath = Path.Combine(targetDir, udlFileName);
            this.folderCopyFactory.DeleteFile(targetFilePath);
        }

        string GetDatenbankServername()
        {
            // Reads the server from the local GEOBüro.udl: the first "Data Source=" match up to
            // the next semicolon, e.g. "Data Source=SRV01\SQL;..." yields "SRV01\SQL". With no
            // match, matches[0] throws.
            var path = folderCopyFactory.GetLocalFilePath("GEOBüro.udl");
            var content = folderCopyFactory.ReadFile(path);
            var regex = new System.Text.RegularExpressions.Regex(@"Data Source=[^;]*");
            var matches = regex.Matches(content);
            var dataSource = matches[0].Value;
            return dataSource.Substring(dataSource.IndexOf('=') + 1).Trim();
        }
    }
}
