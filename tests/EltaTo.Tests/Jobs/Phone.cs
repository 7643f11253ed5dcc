using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace EltaTo.Tests.Jobs
{
    /// <summary>
    /// The replacement web service (stubs/FootballServer) on a free port for every job test, and the device
    /// (stubs/Device) run as a process against it, on a fresh data folder per test.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        /// <summary>An address where nothing answers: the app then has only its local store.</summary>
        public const string NoService = "http://127.0.0.1:9/";

        /// <summary>The intro's three pages, ending on the login screen.</summary>
        public static readonly string[] Intro = { "tap siguiente1", "tap siguiente2", "tap siguiente3" };

        /// <summary>The intro, then "later" on the login screen: the main screen, signed out.</summary>
        public static readonly string[] Later = Cmds(Intro, "tap tvLoginLaterLogin");

        static readonly DirectoryInfo Output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/'));
        readonly Process _server;
        readonly List<string> _log = new List<string>();
        readonly List<string> _folders = new List<string>();

        public string UrlBase { get; }

        public Phone()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            _server = Start("FootballServer", port + " --log", null);
            _server.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (_log) _log.Add(e.Data); };
            _server.BeginErrorReadLine();
            Assert.StartsWith("listening on", _server.StandardOutput.ReadLine());
            UrlBase = "http://127.0.0.1:" + port + "/";
        }

        /// <summary>A data folder no run has used: a fresh install.</summary>
        public string NewData()
        {
            var folder = Path.Combine(Path.GetTempPath(), "eltato-job-" + Guid.NewGuid().ToString("N"));
            lock (_folders) _folders.Add(folder);
            return folder;
        }

        /// <summary>Runs the device on the data folder, types the commands and returns the screens it printed.</summary>
        public List<string> Run(string data, params string[] commands) => RunAt(UrlBase, data, commands);

        public List<string> RunAt(string urlBase, string data, params string[] commands)
        {
            var device = Start("Device", "\"" + data + "\"", urlBase);
            var errors = device.StandardError.ReadToEndAsync();
            var screens = device.StandardOutput.ReadToEndAsync();
            device.StandardInput.Write(string.Join("\n", commands.Append("quit")) + "\n");
            device.StandardInput.Close();
            if (!device.WaitForExit(120000))
                device.Kill();
            Assert.True(device.ExitCode == 0, screens.Result + errors.Result);
            return screens.Result.Split("\n\n", StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        /// <summary>Commands and lists of commands, in order.</summary>
        public static string[] Cmds(params object[] parts) => parts.SelectMany(p => p as string[] ?? new[] { (string)p }).ToArray();

        /// <summary>The list rows of a screen, without their "#n " index.</summary>
        public static string[] Rows(string screen) =>
            screen.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("#")).Select(l => l.Substring(l.IndexOf(' ') + 1)).ToArray();

        /// <summary>The GCM registration id the app keeps in the data folder's store.</summary>
        public static string RegistrationId(string data)
        {
            using (var db = new global::SQLite.SQLiteConnection(Path.Combine(data, "sqliteftk.db")))
                return db.ExecuteScalar<string>("select RegistrationID from Config");
        }

        /// <summary>The requests the service has answered whose path and query contain the text.</summary>
        public string[] Requests(string text, int atLeast = 1)
        {
            for (int i = 0; ; i++)
            {
                string[] found;
                lock (_log) found = _log.Where(l => l.Contains(text)).ToArray();
                if (found.Length >= atLeast || i == 50)
                    return found;
                Thread.Sleep(20);
            }
        }

        /// <summary>A project's output beside this one (same configuration), run with dotnet.</summary>
        static Process Start(string project, string arguments, string urlBase)
        {
            var root = Output.Parent.Parent.Parent.Parent.Parent.FullName;
            var dll = Path.Combine(root, "stubs", project, "bin", Output.Parent.Name, Output.Name, project + ".dll");
            var info = new ProcessStartInfo("dotnet", "\"" + dll + "\" " + arguments)
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
            };
            if (urlBase != null)
                info.Environment["ELTATO_URLBASE"] = urlBase;
            return Process.Start(info);
        }

        public void Dispose()
        {
            _server.Kill();
            _server.WaitForExit();
            foreach (var folder in _folders.Where(Directory.Exists))
                Directory.Delete(folder, true);
        }
    }

    [CollectionDefinition(Name)]
    public class PhoneCollection : ICollectionFixture<Phone>
    {
        public const string Name = "jobs on the device";
    }
}
