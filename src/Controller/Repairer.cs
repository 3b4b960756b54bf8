/*
 * Runs the file stream and full-text search repairs on the injected connection and reports success
 * to the user. Each success message appears only after its repair call returns, so an exception
 * from a repair skips the message and reaches the caller.
 */
using VELVORA.Core.Contracts;
using VELVORA.Core.Contracts.Data;
using VELVORA.Core.Data;

namespace VELVORA.DBAdmin.Controller
{
    public class Repairer
    {
        private DatabaseRepairer databaseRepairer;
        private readonly IUserCommunicator userCommunicator;
        private readonly IDbConnector connector;

        public Repairer(DatabaseRepairer databaseRepairer, IUserCommunicator userCommunicator, IDbConnector connector)
        {
            this.connector = connector;
            this.userCommunicator = userCommunicator;
            this.databaseRepairer = databaseRepairer;
        }

        public void RepairFs()
        {
            databaseRepairer.RepairFilestream(connector);
            userCommunicator.Info("Filestream", "Reparatur erfolgreich");
        }

        public void RepairFt()
        {
            databaseRepairer.RepairVolltextSuche(connector);
            userCommunicator.Info("Volltextsuche", "Reparatur erfolgreich");
        }
    }
}
