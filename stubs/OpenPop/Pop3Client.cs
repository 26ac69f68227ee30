// Stand-in for OpenPop.NET (POP3 client; not served by any registry): hands the POP3 session on to
// MailKit's Pop3Client. Message numbers are 1-based as in OpenPop.
using System;

namespace OpenPop.Pop3
{
    public class Pop3Client : IDisposable
    {
        private readonly MailKit.Net.Pop3.Pop3Client client = new MailKit.Net.Pop3.Pop3Client();

        public void Connect(string hostname, int port, bool useSsl)
        {
            client.Connect(hostname, port, useSsl);
        }

        public void Authenticate(string username, string password)
        {
            client.Authenticate(username, password);
        }

        public int GetMessageCount()
        {
            return client.GetMessageCount();
        }

        public Mime.Message GetMessage(int messageNumber)
        {
            return new Mime.Message(client.GetMessage(messageNumber - 1));
        }

        public void DeleteMessage(int messageNumber)
        {
            client.DeleteMessage(messageNumber - 1);
        }

        /// <summary>
        /// Ends the session with QUIT, so messages marked for deletion are removed.
        /// </summary>
        public void Disconnect()
        {
            client.Disconnect(true);
        }

        public void Dispose()
        {
            client.Dispose();
        }
    }
}
