/*
 * Runs database consistency checks by forwarding the shared connector to DatabaseVerifier, and
 * opens the HTML error logs.
 */
using VELVORA.Core.Contracts;
using VELVORA.Core.Contracts.Data;
using System.Diagnostics;
using VELVORA.GEObüro.DAL;

namespace VELVORA.DBAdmin.Controller
{
    public class Verifier
    {
        DatabaseVerifier databaseVerifier;
        IUserCommunicator userCommunicator;
        IDbConnector connector;

        public Verifier(
            DatabaseVerifier databaseVerifier,
            IUserCommunicator userCommunicator,
            IDbConnector connector)
        {
            this.databaseVerifier = databaseVerifier;
            this.userCommunicator = userCommunicator;
            this.connector = connector;
        }

        /// <summary>
        /// Shows the "no errors" notice only when passed false. A true value produces no message
        /// here.
        /// </summary>
        public void Message(bool value)
        {
            if (!value)
                this.userCommunicator.Info("Keine Fehler", "Es wurden keine Fehler gefunden.");
        }

        public bool VerifyFremdSchlüssel()
        {
            return this.databaseVerifier.FremdSchlüssel(connector);
        }

        public bool VerifyUniqueKeys()
        {
            return this.databaseVerifier.UniqueKeys(connector);
        }

        public bool VerifyVolltextIndexDeaktiviert()
        {
            // Forwards the VolltextIndexAktiviert result unchanged.
            return this.databaseVerifier.VolltextIndexAktiviert(connector);
        }

        public bool VerifyFileStream()
        {
            // Negates IsFileStreamActive, so this returns true when FILESTREAM is not active.
            return !this.databaseVerifier.IsFileStreamActive(connector);
        }

        public void ShowFremdschlüsselLog()
        {
            // The relative file name is resolved against the process working directory.
            Process.Start("FremdschlüsselFehler.htm");
        }

        public void ShowUkLog()
        {
            Process.Start("UniqueKeysFehler.htm");
        }
    }
}
