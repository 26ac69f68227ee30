/*
 * Reads and sends mail. GetAllMail drains a POP3 mailbox into MailMessage objects, and SendMail
 * sends one HTML message through the SMTP server set in ParameterBL.
 */
using OpenPop.Pop3;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Mail;

namespace DraviNix.BL
{
    public class MailBL
    {
        /// <summary>
        /// One POP3 client per MailBL instance, connected and disconnected within each GetAllMail
        /// call.
        /// </summary>
        Pop3Client pop3Client = new Pop3Client();

        public List<MailMessage> GetAllMail(string MailAddress, int Port, bool UseSsl, string UserName, string Password)
        {
            List<MailMessage> mailMessages = new List<MailMessage>();

            pop3Client.Connect(MailAddress, Port, UseSsl);
            pop3Client.Authenticate(UserName, Password);

            int messageCount = pop3Client.GetMessageCount();

            // POP3 numbers messages from 1. Each message is marked for deletion after it is read,
            // and POP3 removes marked messages when the session ends at Disconnect, so the mailbox
            // is emptied.
            for (int i = 1; i <= messageCount; i++)
            {
                OpenPop.Mime.Message message = pop3Client.GetMessage(i);
                mailMessages.Add(message.ToMailMessage());
                pop3Client.DeleteMessage(i);
            }

            pop3Client.Disconnect();

            return mailMessages;
        }

        public void SendMail(string Sender, string Recipient, string Subject, string Body, Attachment[] attachments = null)
        {
            SmtpClient sc = new SmtpClient(ParameterBL.MailSmtpServer);
            // A port of 0 keeps the SmtpClient default port. Credentials are only set when a user
            // name is configured.
            if (ParameterBL.MailSmtpPort != 0) sc.Port = ParameterBL.MailSmtpPort;
            sc.EnableSsl = ParameterBL.MailSmtpEnableSSL;

            if (!string.IsNullOrEmpty(ParameterBL.MailSmptUsername))
            {
                sc.Credentials = new NetworkCredential(ParameterBL.MailSmptUsername, ParameterBL.MailSmtpPassword);
            }

            var mailMessage = new System.Net.Mail.MailMessage(Sender, Recipient, Subject, Body);

            if (attachments != null)
            {
                attachments.ToList().ForEach(att => mailMessage.Attachments.Add(att));
            }

            // The body is always sent as HTML, so plain text needs ToHtml first to keep its line
            // breaks.
            mailMessage.IsBodyHtml = true;

            sc.Send(mailMessage);
        }

        /// <summary>
        /// Only CRLF pairs become line breaks, and a null text returns null.
        /// </summary>
        internal static string ToHtml(string Text)
        {
            return Text?.Replace("\r\n", "<br>");
        }
    }
}
