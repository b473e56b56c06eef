// Stands in for the servers the game and the TelvoVan SDK call (version check, promotions, banner and
// interstitial ads): one HTTP proxy on 127.0.0.1 that answers plain requests and CONNECT tunnels (TLS under
// its own certificate for the ad hosts) from the data files beside it, writing each request to standard output.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Servers
{
    public class ProxyServer
    {
        public static readonly string[] AdHosts = { "su-x.adserver.example", "swu-x.adserver.example", "su-j.adserver.example", "swu-j.adserver.example" };
        public static readonly string DefaultData = Path.Combine(Path.GetDirectoryName(typeof(ProxyServer).Assembly.Location), "data");

        // One certificate per process, so a trust store already read from the PEM file stays right.
        static X509Certificate2 certificate;

        /// <summary>Each request as logged: method, full URL and, for a form post, the body.</summary>
        public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();

        /// <summary>The folder looked up before the default data folder; it may be changed while the server runs.</summary>
        public string DataDir { get; set; }

        TcpListener listener;
        readonly Dictionary<string, int> turns = new Dictionary<string, int>();

        static void Main(string[] args)
        {
            int port = 8888;
            string cert = Path.Combine(Path.GetTempPath(), "servers-cert.pem"), data = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--cert") cert = args[i + 1];
                else if (args[i] == "--data") data = args[i + 1];
            }
            port = new ProxyServer().Start(port, cert, data);
            Console.WriteLine("Servers: certificate " + Path.GetFullPath(cert));
            Console.WriteLine("Servers: listening on 127.0.0.1:" + port);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Listens on 127.0.0.1:port (0 picks one) and returns the port; writes the certificate to certPath.
        /// Files are looked up in dataDir first, then in the data folder beside this assembly.</summary>
        public int Start(int port, string certPath, string dataDir)
        {
            DataDir = dataDir ?? DefaultData;
            certificate ??= MakeCertificate();
            File.WriteAllText(certPath, certificate.ExportCertificatePem() + "\n");
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Accept(listener);
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        public void Stop()
        {
            listener.Stop();
        }

        [DllImport("libc")]
        static extern int setenv(string name, string value, int overwrite);

        /// <summary>Sends this process's HttpClient and HttpWebRequest traffic through the server and trusts its
        /// certificate. Call it before the process's first https request: OpenSSL reads SSL_CERT_FILE then, from
        /// the native environment, which Environment.SetEnvironmentVariable does not reach.</summary>
        public static void UseInThisProcess(int port, string certPath)
        {
            setenv("SSL_CERT_FILE", Path.GetFullPath(certPath), 1);
            HttpClient.DefaultProxy = new WebProxy("127.0.0.1", port);
        }

        static X509Certificate2 MakeCertificate()
        {
            using (var key = ECDsa.Create(ECCurve.NamedCurves.nistP256))
            {
                var request = new CertificateRequest("CN=Stand-in ad servers", key, HashAlgorithmName.SHA256);
                var names = new SubjectAlternativeNameBuilder();
                foreach (string host in AdHosts) names.AddDnsName(host);
                request.CertificateExtensions.Add(names.Build());
                return request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
            }
        }

        async void Accept(TcpListener from)
        {
            while (true)
            {
                TcpClient client;
                try { client = await from.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                // Each connection has a thread of its own: its blocking reads must not hold the thread pool, which a test
                // process's own HTTP clients share with the servers.
                _ = Task.Factory.StartNew(() => Serve(client), TaskCreationOptions.LongRunning);
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    Stream stream = client.GetStream();
                    string scheme = "http";
                    string[] line = ReadLine(stream).Split(' ');
                    var headers = ReadHeaders(stream);
                    if (line[0] == "CONNECT")
                    {
                        Write(stream, "HTTP/1.1 200 Connection Established\r\n\r\n", (byte[])null);
                        var tls = new SslStream(stream);
                        tls.AuthenticateAsServer(certificate);
                        stream = tls;
                        scheme = "https";
                        line = ReadLine(stream).Split(' ');
                        headers = ReadHeaders(stream);
                    }
                    // A proxied request names the absolute URI; one inside a tunnel (or sent directly) a path.
                    string url = line[1].StartsWith("/") ? scheme + "://" + headers["host"] + line[1] : line[1];
                    byte[] body = new byte[headers.TryGetValue("content-length", out string length) ? int.Parse(length) : 0];
                    stream.ReadExactly(body);
                    string logged = line[0] + " " + url + (body.Length > 0 ? " " + Encoding.UTF8.GetString(body) : "");
                    Requests.Enqueue(logged);
                    Console.WriteLine(logged);
                    Answer(stream, new Uri(url));
                }
                catch (Exception e)
                {
                    Console.WriteLine("Servers: " + e.Message);
                }
            }
        }

        void Answer(Stream stream, Uri uri)
        {
            string name = uri.Segments[uri.Segments.Length - 1];
            string file = Find(uri.Host + Uri.UnescapeDataString(uri.AbsolutePath));
            string type = Path.GetExtension(name) switch { ".png" => "image/png", ".jpg" => "image/jpeg", _ => "text/plain" };
            if (name.StartsWith("Log"))
                Write(stream, "HTTP/1.1 200 OK", "OK");
            else if (name == "GetAd" && (file = Find(uri.Host + uri.AbsolutePath + ".json")) != null)
                Write(stream, "HTTP/1.1 200 OK\r\nContent-Type: application/json", NextAd(file));
            else if (file != null || (type.StartsWith("image") && (file = Find("blank" + Path.GetExtension(name))) != null))
                Write(stream, "HTTP/1.1 200 OK\r\nContent-Type: " + type, File.ReadAllBytes(file));
            else
                Write(stream, "HTTP/1.1 404 Not Found", "Not found");
        }

        string Find(string relative)
        {
            foreach (string dir in new[] { DataDir, DefaultData })
                if (File.Exists(Path.Combine(dir, relative))) return Path.Combine(dir, relative);
            return null;
        }

        // The entries of the file's JSON array in turn; an entry that is a JSON string is sent as plain text.
        string NextAd(string file)
        {
            int turn;
            lock (turns)
            {
                turns.TryGetValue(file, out turn);
                turns[file] = turn + 1;
            }
            JsonElement ads = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
            JsonElement ad = ads[turn % ads.GetArrayLength()];
            return ad.ValueKind == JsonValueKind.String ? ad.GetString() : ad.GetRawText();
        }

        static void Write(Stream stream, string head, string body)
        {
            Write(stream, head, body == null ? null : Encoding.UTF8.GetBytes(body));
        }

        static void Write(Stream stream, string head, byte[] body)
        {
            if (body != null) head += "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
            stream.Write(Encoding.ASCII.GetBytes(head));
            if (body != null) stream.Write(body);
            stream.Flush();
        }

        static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            for (int b = stream.ReadByte(); b != '\n'; b = stream.ReadByte())
            {
                if (b < 0) throw new IOException("connection closed");
                if (b != '\r') line.Append((char)b);
            }
            return line.ToString();
        }

        static Dictionary<string, string> ReadHeaders(Stream stream)
        {
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (string line = ReadLine(stream); line != ""; line = ReadLine(stream))
                headers[line.Substring(0, line.IndexOf(':'))] = line.Substring(line.IndexOf(':') + 1).Trim();
            return headers;
        }
    }
}
