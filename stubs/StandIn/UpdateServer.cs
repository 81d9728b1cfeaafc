// Stand-in for the app's update server, https://updates.example: it serves the files of one folder over
// HTTPS on this machine (127.0.0.1, port 443, so it needs root) to a client that logs in with HTTP Basic.
// The host starts it when UPDATE_SERVER names the folder; UPDATE_SERVER_LOGIN ("user:password") is the
// login it asks for, UPDATE_SERVER_RATE (kB/s) slows its answers down as a slow link would.
// Its certificate and key are /etc/ssl/private/updates.example.pfx: .ci/run makes them, has Mono trust the
// certificate and points updates.example at 127.0.0.1 in /etc/hosts.
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace StandIn
{
    public static class UpdateServer
    {
        static string katalog, login;
        static int kBNaSekunde;
        static X509Certificate2 certyfikat;

        /// <summary>Starts the server when UPDATE_SERVER is set; a line says why it could not start.</summary>
        public static void Start()
        {
            katalog = System.Environment.GetEnvironmentVariable("UPDATE_SERVER");
            if (string.IsNullOrEmpty(katalog)) return;
            katalog = Path.GetFullPath(katalog);
            login = System.Environment.GetEnvironmentVariable("UPDATE_SERVER_LOGIN");
            int.TryParse(System.Environment.GetEnvironmentVariable("UPDATE_SERVER_RATE"), out kBNaSekunde);
            try
            {
                certyfikat = new X509Certificate2("/etc/ssl/private/updates.example.pfx", "");
                var gniazdo = new TcpListener(IPAddress.Loopback, 443);
                gniazdo.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                gniazdo.Start();
                new Thread(() => { while (true) { var k = gniazdo.AcceptTcpClient(); ThreadPool.QueueUserWorkItem(_ => Obsluz(k)); } }) { IsBackground = true }.Start();
            }
            catch (Exception e)
            {
                Screen.Line("update server: not started: " + e.Message);
            }
        }

        // one request a connection: GET of a file of the folder
        static void Obsluz(TcpClient klient)
        {
            try
            {
                using (klient)
                using (var s = new SslStream(klient.GetStream()))
                {
                    s.AuthenticateAsServer(certyfikat);
                    var czytnik = new StreamReader(s, Encoding.ASCII);
                    string[] zadanie = (czytnik.ReadLine() ?? "").Split(' ');
                    string linia, autoryzacja = null;
                    while (!string.IsNullOrEmpty(linia = czytnik.ReadLine()))
                        if (linia.StartsWith("Authorization:", StringComparison.OrdinalIgnoreCase))
                            autoryzacja = linia.Substring(14).Trim();
                    string plik = zadanie.Length < 2 ? "" : Path.GetFullPath(Path.Combine(katalog, Uri.UnescapeDataString(zadanie[1].Split('?')[0]).TrimStart('/')));
                    if (!string.IsNullOrEmpty(login) && autoryzacja != "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(login)))
                        Odpowiedz(s, "401 Unauthorized\r\nWWW-Authenticate: Basic realm=\"updates\"", new byte[0]);
                    else if (zadanie[0] != "GET" || !plik.StartsWith(katalog + Path.DirectorySeparatorChar) || !File.Exists(plik))
                        Odpowiedz(s, "404 Not Found", new byte[0]);
                    else
                        Odpowiedz(s, "200 OK", File.ReadAllBytes(plik));
                }
            }
            catch (Exception)
            {
                // the client went away or spoke no HTTPS
            }
        }

        static void Odpowiedz(Stream s, string status, byte[] tresc)
        {
            byte[] naglowek = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: application/octet-stream\r\nContent-Length: "
                + tresc.Length + "\r\nConnection: close\r\n\r\n");
            s.Write(naglowek, 0, naglowek.Length);
            int kawalek = kBNaSekunde > 0 ? kBNaSekunde * 256 : Math.Max(tresc.Length, 1);
            for (int i = 0; i < tresc.Length; i += kawalek)
            {
                if (i > 0) Thread.Sleep(250);
                s.Write(tresc, i, Math.Min(kawalek, tresc.Length - i));
                s.Flush();
            }
        }
    }
}
