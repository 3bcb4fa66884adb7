// Stand-in for the com.LandonKey.SocksWebProxy library, which no registry here serves: a small
// working replacement with only the members RenteMex calls. It listens for HTTP proxy requests on
// the HTTP address and port and carries each one through a SOCKS5 server (RFC 1928, CONNECT by
// host name, no authentication), answering 502 where that server cannot connect.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace com.LandonKey.SocksWebProxy.Proxy
{
    public class ProxyConfig
    {
        public enum SocksVersion
        {
            Five
        }

        public ProxyConfig(IPAddress httpAddress, int httpPort, IPAddress socksAddress, int socksPort, SocksVersion version)
        {
            HttpAddress = httpAddress;
            HttpPort = httpPort;
            SocksAddress = socksAddress;
            SocksPort = socksPort;
        }

        public IPAddress HttpAddress { get; private set; }
        public int HttpPort { get; private set; }
        public IPAddress SocksAddress { get; private set; }
        public int SocksPort { get; private set; }
    }
}

namespace com.LandonKey.SocksWebProxy
{
    using com.LandonKey.SocksWebProxy.Proxy;

    public class SocksWebProxy : IWebProxy
    {
        private readonly ProxyConfig _config;

        public SocksWebProxy(ProxyConfig config, bool allowBadCertificates)
        {
            _config = config;
            var listener = new TcpListener(config.HttpAddress, config.HttpPort);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        public ICredentials Credentials { get; set; }

        public Uri GetProxy(Uri destination)
        {
            return new Uri("http://" + _config.HttpAddress + ":" + _config.HttpPort + "/");
        }

        public bool IsBypassed(Uri host)
        {
            return false;
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                NetworkStream local = client.GetStream();
                string head = ReadHead(local);
                string[] requestLine = head.Split(new[] { "\r\n" }, StringSplitOptions.None)[0].Split(' ');
                bool tunnel = requestLine[0] == "CONNECT";
                Uri target = tunnel ? new Uri("https://" + requestLine[1]) : new Uri(requestLine[1]);
                using (var socks = new TcpClient())
                {
                    socks.Connect(_config.SocksAddress, _config.SocksPort);
                    NetworkStream remote = socks.GetStream();
                    try
                    {
                        Handshake(remote, target.Host, target.Port);
                    }
                    catch (IOException)
                    {
                        Write(local, "HTTP/1.1 502 Bad Gateway\r\nContent-Length: 0\r\n\r\n");
                        return;
                    }
                    if (tunnel)
                    {
                        Write(local, "HTTP/1.1 200 Connection established\r\n\r\n");
                    }
                    else
                    {
                        // The origin server gets the path form of the request line.
                        requestLine[1] = target.PathAndQuery;
                        Write(remote, string.Join(" ", requestLine) + head.Substring(head.IndexOf("\r\n", StringComparison.Ordinal)));
                    }
                    var upstream = new Thread(() => Pipe(local, remote)) { IsBackground = true };
                    upstream.Start();
                    Pipe(remote, local);
                }
            }
        }

        private static void Handshake(Stream socks, string host, int port)
        {
            socks.Write(new byte[] { 5, 1, 0 }, 0, 3);
            byte[] reply = ReadExactly(socks, 2);
            if (reply[0] != 5 || reply[1] != 0)
                throw new IOException("SOCKS5 server refused the no-authentication method");
            byte[] name = Encoding.ASCII.GetBytes(host);
            var request = new MemoryStream();
            request.Write(new byte[] { 5, 1, 0, 3, (byte)name.Length }, 0, 5);
            request.Write(name, 0, name.Length);
            request.Write(new[] { (byte)(port >> 8), (byte)port }, 0, 2);
            socks.Write(request.ToArray(), 0, (int)request.Length);
            reply = ReadExactly(socks, 4);
            if (reply[1] != 0)
                throw new IOException("SOCKS5 CONNECT failed with code " + reply[1]);
            int addressLength = reply[3] == 1 ? 4 : reply[3] == 4 ? 16 : ReadExactly(socks, 1)[0];
            ReadExactly(socks, addressLength + 2);
        }

        private static string ReadHead(Stream stream)
        {
            var head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                int b = stream.ReadByte();
                if (b < 0)
                    break;
                head.Append((char)b);
            }
            return head.ToString();
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            var buffer = new byte[count];
            for (int read = 0; read < count;)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0)
                    throw new IOException("SOCKS5 server closed the connection");
                read += n;
            }
            return buffer;
        }

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        private static void Pipe(Stream from, Stream to)
        {
            var buffer = new byte[8192];
            try
            {
                int n;
                while ((n = from.Read(buffer, 0, buffer.Length)) > 0)
                    to.Write(buffer, 0, n);
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }
}
