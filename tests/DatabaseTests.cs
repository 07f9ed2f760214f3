/*
 * Checks that the schema upgrade creates the BELRETRA file in the data folder, along with every
 * table that src/Database.cs declares with CREATE TABLE IF NOT EXISTS. The declared names are
 * scraped from the source text and compared case-insensitively with the tables listed in
 * sqlite_master.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace IXRIVAN.Tests
{
    public class DatabaseTests
    {
        public DatabaseTests() => DataFolder.Use();

        [Fact]
        public void RunDataBaseErtegha_creates_every_declared_table_in_a_new_data_folder()
        {
            Database.RunDataBaseErtegha();

            // Lowercasing and Distinct make a table that is declared twice, or in different case,
            // count once.
            var declared = Regex.Matches(System.IO.File.ReadAllText(SourcePath("Database.cs")), @"CREATE TABLE IF NOT EXISTS\s+(\w+)")
                .Cast<Match>().Select(m => m.Groups[1].Value.ToLowerInvariant()).Distinct().ToList();
            var c = Database.GetRecordCursor("SELECT name FROM sqlite_master WHERE type = 'table'");
            var made = new System.Collections.Generic.List<string>();
            for (bool ok = c.MoveToFirst(); ok; ok = c.MoveToNext())
                made.Add(c.GetString(0).ToLowerInvariant());
            c.Close();

            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(DataFolder.Path, "BELRETRA")));
            Assert.NotEmpty(declared);
            // Except leaves only declared tables that were not created. Extra tables in the file
            // do not fail the test.
            Assert.Empty(declared.Except(made));
        }

        static string SourcePath(string name)
        {
            var dir = System.AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test output folder until it finds a src folder holding the named
            // file.
            while (!System.IO.File.Exists(System.IO.Path.Combine(dir, "src", name)))
                dir = System.IO.Path.GetDirectoryName(dir);
            return System.IO.Path.Combine(dir, "src", name);
        }
    }
}
