using Android.Host;

namespace IXRIVAN.Tests
{
    /// <summary>
    /// Runs the app on the host stand-in in this process, as the start command does, and gives
    /// the printed screen after each driver command.
    /// </summary>
    public static class App
    {
        public static string Start(string activity = null)
        {
            Host.Stop();
            return Host.Start(typeof(Database).Assembly, activity);
        }

        public static string Do(params string[] commands)
        {
            string screen = null;
            foreach (var command in commands)
                screen = Host.Command(command);
            return screen;
        }
    }
}
