using System;
using System.Diagnostics;
using System.IO;

namespace IXRIVAN.Tests
{
    /// <summary>
    /// Starts the replacement web service (stubs/server) on a free port with its own work folder,
    /// points the app at it through IXRIVAN_SERVER and signs the app in as its web-service user.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        readonly Process _server;
        public readonly string Url;
        public readonly string WorkDir;

        public ServerFixture()
        {
            DataFolder.Use();
            var root = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(root, "stubs", "server")))
                root = Path.GetDirectoryName(root);
            var exe = Directory.GetFiles(Path.Combine(root, "stubs", "server", "bin"), "Server.exe", SearchOption.AllDirectories)[0];
            WorkDir = Path.Combine(DataFolder.Path, "server");
            _server = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" 0 \"" + WorkDir + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            var line = _server.StandardOutput.ReadLine();
            Url = line.Substring("listening ".Length).Trim();
            Environment.SetEnvironmentVariable("IXRIVAN_SERVER", Url);
            Database.RunDataBaseErtegha();
            LoginInfo.UserName = "demo";
            LoginInfo.Password = "demo123";
        }

        public string Data => File.ReadAllText(Path.Combine(WorkDir, "data.xml"));

        bool _synced;

        /// <summary>
        /// Signs user 101 in and runs one full sync, waiting until its tables are filled.
        /// </summary>
        public void SignInAndSync()
        {
            LoginInfo.SetUserAccID(1);
            if (_synced)
                return;
            DAL.Cache.LoadAllData().Wait();
            foreach (var table in new[] { "User_", "CusDetail", "webProducts", "Web_HesabTree", "Web_SanadDetail_Temporary", "WebProducts_anbar_relation2" })
            {
                var end = DateTime.Now.AddSeconds(60);
                while (Count(table) == 0 && DateTime.Now < end)
                    System.Threading.Thread.Sleep(250);
            }
            _synced = true;
        }

        static int Count(string table)
        {
            var c = Database.GetRecordCursor("SELECT COUNT(*) FROM " + table);
            c.MoveToFirst();
            var n = c.GetInt(0);
            c.Close();
            return n;
        }

        public void Dispose()
        {
            try { _server.Kill(); } catch (InvalidOperationException) { }
        }
    }
}
