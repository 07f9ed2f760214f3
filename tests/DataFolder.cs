using System;
using System.IO;

namespace IXRIVAN.Tests
{
    /// <summary>
    /// Points HOME (Environment.SpecialFolder.Personal, where the app keeps its SQLite file and
    /// preferences) at a new folder before any test touches the app's static classes.
    /// </summary>
    public static class DataFolder
    {
        public static readonly string Path;

        static DataFolder()
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ixrivan-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
            Environment.SetEnvironmentVariable("HOME", Path);
        }

        public static void Use() { }
    }
}
