/*
 * Turns an exception into a titled error message that the injected communicator shows to the user.
 * The raw exception text is replaced with plainer wording for a missing-method failure and for an
 * OLE DB access-rights error, and the exception itself is always passed along.
 */
using VELVORA.Core.Contracts;
using System;
using System.Data.OleDb;

namespace VELVORA.DBAdmin.Controller
{
    public class ExceptionHandler : IExceptionHandler
    {
        private readonly IUserCommunicator communicator;

        public ExceptionHandler(IUserCommunicator communicator)
        {
            this.communicator = communicator;
        }

        public void HandleException(Exception ex)
        {
            var title = "Datenbank überprüfen";
            var message = ex.Message;
            // A MissingMethodException is taken as a sign of an outdated runtime, so the user is
            // told to install a newer framework and run the check again.
            if (ex is MissingMethodException)
            {
                message = "Bitte stellen Sie sicher, dass .NET 4.6.2 oder höher installiert ist\r\n" +
                          "und führen Sie die Prüfung erneut aus.";
            }
            if (ex is OleDbException exception)
            {
                // Every error in the collection is checked. If any carries native code 3201, both
                // the title and the message switch to the access-rights text, so the user is asked
                // to pick another backup path.
                foreach (OleDbError error in exception?.Errors)
                    if (error.NativeError == 3201)
                    {
                        message = "Das Backup kann wegen fehlender Zugriffsrechte nicht gespeichert werden.\r\n" +
                            "Bitte wählen Sie einen anderen Pfad aus.";

                        title = "Fehlende Zugriffsrechte";
                    }
            }

            communicator.Error(title, message, ex);
        }
    }
}
