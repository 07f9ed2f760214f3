// Stand-in for the Android host: the driver, the start command's entry point.
// `mono Android.exe <path to the app's assembly> [ACTIVITY]` loads the app, starts the activity marked
// MainLauncher = true (or the one named) and reads commands from standard input, one a line; after each
// it prints the screen (see Android.Host.Host.Command for the commands).
using System;
using System.IO;
using System.Reflection;
using HostApi = Android.Host.Host;

namespace Android
{
    static class Driver
    {
        static int Main(string[] args)
        {
            if (args.Length < 1 || args[0] == "-h" || args[0] == "--help")
            {
                Console.Error.WriteLine("usage: mono Android.exe <path to the app's assembly> [ACTIVITY]");
                Console.Error.WriteLine("commands: screen | tap ID | longtap ID | type ID TEXT | check ID | select ID N | row ID N | rowtap ID N CHILDID");
                Console.Error.WriteLine("          menu ITEMID | dialog positive|negative|neutral|item N | back | wait SECONDS | gps LAT LON");
                Console.Error.WriteLine("          start CLASS [key=value ...] | quit");
                return 2;
            }
            Console.OutputEncoding = new System.Text.UTF8Encoding(false);
            Console.InputEncoding = new System.Text.UTF8Encoding(false);
            var path = Path.GetFullPath(args[0]);
            var dir = Path.GetDirectoryName(path);
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                var candidate = Path.Combine(dir, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(candidate) ? Assembly.LoadFrom(candidate) : null;
            };
            var app = Assembly.LoadFrom(path);
            var stdout = Console.Out;
            AppDomain.CurrentDomain.UnhandledException += (s, e) =>
            {
                // A thread of the app threw and nothing caught it: Android would end the app, and so does the host.
                stdout.WriteLine("crash: " + e.ExceptionObject);
                stdout.Flush();
            };

            string screen;
            try { screen = HostApi.Start(app, args.Length > 1 ? args[1] : null); }
            catch (Exception e) { stdout.WriteLine("error: " + (e.InnerException ?? e).Message); return 1; }
            Print(stdout, "start", screen);

            string line;
            while (HostApi.ExitCode == null && (line = Console.In.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line == "quit" || line == "exit") break;
                Print(stdout, line, HostApi.Command(line));
            }
            var code = HostApi.ExitCode ?? 0;
            Environment.Exit(code);
            return code;
        }

        static void Print(TextWriter o, string command, string screen)
        {
            o.WriteLine("> " + command);
            o.Write(screen);
            o.WriteLine("--");
            o.Flush();
        }
    }
}
