using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// Runs the stubs/sites stand-in (bin/sites/sites.exe, under mono off Windows) on a free
    /// loopback port with a data file of the test's own, and stops it on Dispose. The stand-in reads
    /// the file on every request, so <see cref="Write"/> changes its answers at once. Made with no
    /// argument (e.g. as an IClassFixture) it serves the top-level sections of every JSON object
    /// file in tests/data, merged; new SitesServer(json) serves json.
    /// </summary>
    public sealed class SitesServer : IDisposable
    {
        private readonly Process process;

        public string DataFile { get; }

        /// <summary>http://127.0.0.1:port/</summary>
        public Uri BaseAddress { get; }

        public SitesServer() : this(DefaultData())
        {
        }

        internal SitesServer(string json)
        {
            DataFile = Path.Combine(Path.GetTempPath(), "sites-" + Guid.NewGuid().ToString("N") + ".json");
            Write(json);
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            BaseAddress = new Uri("http://127.0.0.1:" + port + "/");

            string exe = Path.Combine(RepoRoot(), "bin", "sites", "sites.exe");
            bool windows = Path.DirectorySeparatorChar == '\\';
            ProcessStartInfo psi = new ProcessStartInfo(windows ? exe : "mono", (windows ? "" : "\"" + exe + "\" ") + "\"" + DataFile + "\" " + port)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            process = Process.Start(psi);
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            for (int i = 0; i < 200; i++)
            {
                if (process.HasExited)
                {
                    throw new InvalidOperationException("stubs/sites exited with " + process.ExitCode);
                }
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                    {
                        return;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            Dispose();
            throw new TimeoutException("stubs/sites did not listen on port " + port);
        }

        /// <summary>Replaces the stand-in's data.</summary>
        public void Write(string json)
        {
            File.WriteAllText(DataFile, json);
        }

        public void Dispose()
        {
            try
            {
                if (!process.HasExited)
                {
                    process.Kill();
                    process.WaitForExit(5000);
                }
            }
            catch (InvalidOperationException)
            {
            }
            File.Delete(DataFile);
        }

        private static string DefaultData()
        {
            JObject all = new JObject();
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            foreach (string f in Directory.Exists(dir) ? Directory.GetFiles(dir, "*.json") : new string[0])
            {
                JObject o = JToken.Parse(File.ReadAllText(f)) as JObject;
                if (o != null)
                {
                    all.Merge(o);
                }
            }
            return all.ToString();
        }

        private static string RepoRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "TianMaoTaoBao.slnx")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            return dir;
        }
    }
}
