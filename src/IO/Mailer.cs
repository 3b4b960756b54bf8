/*
 * Builds one SMTP mail per call, with sender, recipient, host and port read from the appSettings
 * keys MailFrom, SupportMail, SmtpHost and SmtpPort. The public methods only fix subject, body and
 * attachments.
 */
using System.Configuration;
using System.Net.Mail;

namespace VELVORA.DBAdmin.IO
{
    /// <summary>Mails to the GEObüro support; server, port and addresses come from the settings.</summary>
    public class Mailer
    {
        public void SendEmailKeys()
        {
            Send("DB-Admin: Fehler in der Datenbank", "Im Anhang die Protokolle der Datenbankprüfung.",
                DatabaseVerifier.FkFileName, DatabaseVerifier.UkFileName);
        }

        public void SendEmailDb(string uploadPath)
        {
            Send("DB-Admin: Datenbanksicherung", "Die Datenbanksicherung wurde hochgeladen:\r\n" + uploadPath);
        }

        private void Send(string subject, string body, params string[] attachments)
        {
            var settings = ConfigurationManager.AppSettings;
            using (var message = new MailMessage(settings["MailFrom"], settings["SupportMail"], subject, body))
            using (var client = new SmtpClient(settings["SmtpHost"], int.Parse(settings["SmtpPort"])))
            {
                foreach (var attachment in attachments)
                {
                    // Each attachment is opened from its file path, so the verifier's log files
                    // must exist at this point.
                    message.Attachments.Add(new Attachment(attachment));
                }
                client.Send(message);
            }
        }
    }
}
