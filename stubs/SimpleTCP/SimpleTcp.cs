// Stand-in for SimpleTCP (a small TCP client/server library; not served by any registry): a TCP
// client and a server over System.Net.Sockets that raise DataReceived for every block of bytes read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SimpleTCP
{
    public class Message
    {
        private readonly TcpClient tcpClient;
        private readonly Encoding encoder;

        public byte[] Data { get; }

        public string MessageString => encoder.GetString(Data);

        internal Message(byte[] data, TcpClient tcpClient, Encoding encoder)
        {
            Data = data;
            this.tcpClient = tcpClient;
            this.encoder = encoder;
        }

        public void Reply(string data)
        {
            var bytes = encoder.GetBytes(data);
            tcpClient.GetStream().Write(bytes, 0, bytes.Length);
        }
    }

    internal static class Receiver
    {
        /// <summary>
        /// Reads on a background thread until the connection closes, handing each block read on.
        /// </summary>
        internal static void Start(TcpClient tcpClient, Func<Encoding> encoder, Action<Message> received)
        {
            var thread = new Thread(() =>
            {
                var buffer = new byte[65536];
                try
                {
                    var stream = tcpClient.GetStream();
                    int read;
                    while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                        received(new Message(buffer.Take(read).ToArray(), tcpClient, encoder()));
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException || e is SocketException)
                {
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }
    }

    public class SimpleTcpClient : IDisposable
    {
        public TcpClient TcpClient { get; private set; }

        public Encoding StringEncoder { get; set; } = Encoding.UTF8;

        /// <summary>
        /// Every block read from the connection is raised here as one message. There is no
        /// Delimiter property and no DelimiterDataReceived event, unlike SimpleTCP, which also
        /// splits the incoming bytes on its delimiter byte and raises DelimiterDataReceived for
        /// each piece.
        /// </summary>
        public event EventHandler<Message> DataReceived;

        public SimpleTcpClient Connect(string hostNameOrIpAddress, int port)
        {
            if (string.IsNullOrEmpty(hostNameOrIpAddress))
                throw new ArgumentNullException(nameof(hostNameOrIpAddress));
            TcpClient = new TcpClient();
            TcpClient.Connect(hostNameOrIpAddress, port);
            Receiver.Start(TcpClient, () => StringEncoder, m => DataReceived?.Invoke(this, m));
            return this;
        }

        public void Write(byte[] data)
        {
            if (TcpClient == null)
                throw new InvalidOperationException("Cannot send data to a null TcpClient (check to see if Connect was called)");
            TcpClient.GetStream().Write(data, 0, data.Length);
        }

        public void Write(string data)
        {
            if (data == null)
                return;
            Write(StringEncoder.GetBytes(data));
        }

        public SimpleTcpClient Disconnect()
        {
            TcpClient?.Close();
            TcpClient = null;
            return this;
        }

        public void Dispose()
        {
            Disconnect();
        }
    }

    public class SimpleTcpServer
    {
        private readonly List<TcpListener> listeners = new List<TcpListener>();
        private readonly List<TcpClient> clients = new List<TcpClient>();

        public Encoding StringEncoder { get; set; } = Encoding.UTF8;

        public event EventHandler<Message> DataReceived;

        /// <summary>
        /// Listens on the port on every IPv4 address of this machine; an address whose port is
        /// taken is skipped when ignoreNicsWithOccupiedPorts is set, else it fails the start.
        /// </summary>
        public SimpleTcpServer Start(int port, bool ignoreNicsWithOccupiedPorts)
        {
            var addresses = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up || n.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Select(a => a.Address)
                .Where(a => a.AddressFamily == AddressFamily.InterNetwork)
                .Distinct()
                .ToList();
            if (!addresses.Contains(IPAddress.Loopback))
                addresses.Add(IPAddress.Loopback);

            foreach (var address in addresses)
            {
                var listener = new TcpListener(address, port);
                try
                {
                    listener.Start();
                }
                catch (SocketException e) when (e.SocketErrorCode == SocketError.AddressAlreadyInUse && ignoreNicsWithOccupiedPorts)
                {
                    continue;
                }
                catch
                {
                    Stop();
                    throw;
                }
                listeners.Add(listener);
                var acceptThread = new Thread(() => Accept(listener)) { IsBackground = true };
                acceptThread.Start();
            }
            if (!listeners.Any())
                throw new InvalidOperationException($"Port {port} is in use on every address of this machine");
            return this;
        }

        private void Accept(TcpListener listener)
        {
            try
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    lock (clients)
                        clients.Add(client);
                    Receiver.Start(client, () => StringEncoder, m => DataReceived?.Invoke(this, m));
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
            {
            }
        }

        public void Stop()
        {
            listeners.ForEach(l => l.Stop());
            listeners.Clear();
            lock (clients)
            {
                clients.ForEach(c => c.Close());
                clients.Clear();
            }
        }
    }
}
