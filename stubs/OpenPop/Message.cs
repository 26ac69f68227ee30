// Stand-in for OpenPop.NET (POP3 client; not served by any registry): a fetched message, parsed by
// MimeKit, and its conversion to System.Net.Mail.MailMessage.
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Net.Mime;
using MimeKit;

namespace OpenPop.Mime
{
    public class Message
    {
        private readonly MimeMessage mimeMessage;

        internal Message(MimeMessage mimeMessage)
        {
            this.mimeMessage = mimeMessage;
        }

        /// <summary>
        /// The plain text part becomes the body (the HTML part an alternate view); without a plain
        /// text part the HTML part is the body. Attachments are copied decoded.
        /// </summary>
        public MailMessage ToMailMessage()
        {
            var mailMessage = new MailMessage();

            var from = mimeMessage.From.Mailboxes.FirstOrDefault();
            if (from != null)
                mailMessage.From = new MailAddress(from.Address, from.Name);
            mimeMessage.To.Mailboxes.ToList().ForEach(m => mailMessage.To.Add(new MailAddress(m.Address, m.Name)));
            mimeMessage.Cc.Mailboxes.ToList().ForEach(m => mailMessage.CC.Add(new MailAddress(m.Address, m.Name)));
            mimeMessage.Bcc.Mailboxes.ToList().ForEach(m => mailMessage.Bcc.Add(new MailAddress(m.Address, m.Name)));
            mimeMessage.ReplyTo.Mailboxes.ToList().ForEach(m => mailMessage.ReplyToList.Add(new MailAddress(m.Address, m.Name)));
            mailMessage.Subject = mimeMessage.Subject ?? "";

            if (mimeMessage.TextBody != null)
            {
                mailMessage.Body = mimeMessage.TextBody;
                if (mimeMessage.HtmlBody != null)
                    mailMessage.AlternateViews.Add(AlternateView.CreateAlternateViewFromString(mimeMessage.HtmlBody, null, MediaTypeNames.Text.Html));
            }
            else if (mimeMessage.HtmlBody != null)
            {
                mailMessage.Body = mimeMessage.HtmlBody;
                mailMessage.IsBodyHtml = true;
            }

            foreach (var part in mimeMessage.Attachments.OfType<MimePart>())
            {
                var content = new MemoryStream();
                part.Content.DecodeTo(content);
                content.Position = 0;
                mailMessage.Attachments.Add(new Attachment(content, part.FileName ?? "attachment", part.ContentType.MimeType));
            }

            return mailMessage;
        }
    }
}
