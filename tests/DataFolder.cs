using System;
using System.IO;

namespace IXRIVAN.Tests
{
    /// <summary>
    /// The app keeps its SQLite file and preferences in Environment.SpecialFolder.Personal, which
    /// Mono reads from HOME at start: .ci/run starts the tests with HOME at a new folder.
    /// </summary>
    public static class DataFolder
    {
        public static readonly string Path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        public static void Use() { }
    }
}
