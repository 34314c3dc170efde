/*
 * Gives each test its own temporary folder and a channel on 127.0.0.1. The constructor makes the
 * folders and points the static HotSpiderSettings at them and at a URL on a free port. Serve opens
 * that port and answers the requests on a background thread, recording each one. Dispose stops the
 * listener and deletes the folder. Without Serve nothing of the scratch listens on the URL, so
 * requests fail, which tests use to reach the connection-error path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Spider.Tests
{
    /// <summary>
    /// A scratch folder with its own CONFIG.FPW, LOG folder and ifcPath, which the settings point at, and
    /// an optional channel on 127.0.0.1 that answers each request with the next given reply.
    /// </summary>
    sealed class Scratch : IDisposable
    {
        /// <summary>
        /// Root ends with "/", so the other paths are joined to it by plain string concatenation.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "spider-" + Guid.NewGuid().ToString("N")) + "/";
        /// <summary>
        /// The server thread adds to this list under a lock. The tests read it after the call under
        /// test has returned.
        /// </summary>
        public readonly List<string> Requests = new List<string>();
        /// <summary>
        /// The port is chosen at construction, so the URL is fixed before Serve and stays the same
        /// if Serve is never called.
        /// </summary>
        private readonly int port = FreePort();
        private TcpListener listener;

        public string LogDir { get { return Root + "ifc/internet/spider/"; } }
        public string LogFile { get { return LogDir + "spider.Log"; } }
        public string IfcDir { get { return Root + "interface/"; } }

        public Scratch()
        {
            Directory.CreateDirectory(LogDir);
            Directory.CreateDirectory(IfcDir);
            File.WriteAllText(Root + "CONFIG.FPW", "Default=" + Root.TrimEnd('/') + "\n");
            HotSpiderSettings.localPath = Root;
            HotSpiderSettings.ifcPath = IfcDir;
            // localhost resolves, so RunCycle's DNS test passes unless a test changes this name.
            HotSpiderSettings.dnsTestName = "localhost";
            // All flags are off, so a cycle sends only the reservation poll unless a test turns a
            // flag on.
            HotSpiderSettings.updates = "F";
            HotSpiderSettings.rates = "F";
            HotSpiderSettings.oleDb = "F";
            HotSpiderSettings.reservations = "F";
            HotSpiderSettings.url = "http://127.0.0.1:" + port + "/";
        }

        /// <summary>
        /// Answers the n-th request with replies[n], the last reply repeating, as an HTTP/1.0
        /// server that closes each connection. Each request is kept as its path, a line break and
        /// its body.
        /// </summary>
        public void Serve(params string[] replies)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                // Dispose stops the listener, which makes AcceptTcpClient throw. The empty catch
                // then ends this background thread.
                try
                {
                    while (true)
                    {
                        using (TcpClient client = listener.AcceptTcpClient())
                        using (NetworkStream stream = client.GetStream())
                        {
                            var reader = new StreamReader(stream, Encoding.UTF8);
                            // The request line has the form "METHOD path version", so the second
                            // token is the path.
                            string path = reader.ReadLine().Split(' ')[1];
                            int length = 0;
                            // Headers are read up to the blank line, and only Content-Length is
                            // used. Substring(15) drops "Content-Length:", and int.Parse accepts
                            // the space that follows it.
                            for (string header; (header = reader.ReadLine()) != ""; )
                            {
                                if (header.StartsWith("Content-Length:")) length = int.Parse(header.Substring(15));
                            }
                            char[] body = new char[length];
                            for (int read = 0; read < length; ) read += reader.Read(body, read, length - read);
                            string reply;
                            lock (Requests)
                            {
                                Requests.Add(path + "\n" + new string(body));
                                // After the Add, Count is n, so the n-th request gets
                                // replies[min(n, length) − 1]. With three replies, the fifth
                                // request gets replies[2].
                                reply = replies[Math.Min(Requests.Count, replies.Length) - 1];
                            }
                            // Each reply is sent with an XML declaration in front of it.
                            byte[] bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" + reply);
                            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Length: " + bytes.Length + "\r\n\r\n");
                            stream.Write(head, 0, head.Length);
                            stream.Write(bytes, 0, bytes.Length);
                        }
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// The channel's reply holding the given reservations of stubs/data/reservations.
        /// </summary>
        public static string Reservations(params string[] names)
        {
            // The samples are joined in the given order. With no names, the result is a success
            // reply with an empty HotelReservations.
            string reservations = "";
            foreach (string name in names)
            {
                reservations += Sample("data/reservations/" + name + ".xml");
            }
            return "<OTA_ResRetrieveRS TimeStamp=\"2026-12-01T10:00:00\" Version=\"1.000\"><Success/><HotelReservations>" + reservations + "</HotelReservations></OTA_ResRetrieveRS>";
        }

        /// <summary>
        /// A file of stubs/, the stand-in's sample data.
        /// </summary>
        public static string Sample(string name)
        {
            return File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/" + name));
        }

        public string[] LogLines()
        {
            return File.ReadAllLines(LogFile);
        }

        /// <summary>
        /// Binding port 0 lets the OS choose a free port. The listener is stopped at once, so the
        /// port is free again when Serve binds it.
        /// </summary>
        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public void Dispose()
        {
            // The listener exists only if Serve ran.
            if (listener != null) listener.Stop();
            Directory.Delete(Root, true);
        }
    }
}
