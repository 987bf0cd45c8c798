/*
 * Tests drive the program's real entry point on a fresh temporary folder, writing .sqf sources
 * under src and checking the .hpp files it leaves in hpp. xUnit builds a new instance for each
 * test, so each test gets its own root, and Dispose deletes that root recursively.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Altis_Script_HPP_Creator
{
    public class ProgramTests : IDisposable
    {
        private readonly string root = Directory.CreateTempSubdirectory().FullName;

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        private void write(string path, string text)
        {
            path = Path.Combine(root, path);
            // Parent folders are made first so that nested paths like src/A/Nested/deep.sqf can be
            // written.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        private string read(string fileName)
        {
            return File.ReadAllText(Path.Combine(root, "hpp", fileName));
        }

        // Runs the program's own entry point, as its users start it, on root/src and root/hpp.
        // root/hpp is not made here, so a test that writes nothing there runs as a first run.
        private void run(params string[] extraArgs)
        {
            string[] args = new[] { Path.Combine(root, "src"), Path.Combine(root, "hpp") }.Concat(extraArgs).ToArray();
            // The argument array is wrapped in an object[] so that it binds as Main's single
            // string[] parameter.
            Assembly.Load("Program").EntryPoint.Invoke(null, new object[] { args });
        }

        [Fact]
        public void PacksEachImmediateSubfolderWithDefaultPrefix()
        {
            write("src/A/one.sqf", "a = 1;\nb = 2;\n");
            write("src/A/two.sqf", "hint \"hi\";");
            // The .txt file, the nested file, the root-level file and the empty folder are all
            // checked below: only immediate subfolders yield output, and only one and two appear
            // in A.
            write("src/A/.txt", "skipped");
            write("src/A/Nested/deep.sqf", "deep");
            write("src/root.sqf", "root");
            Directory.CreateDirectory(Path.Combine(root, "src", "Empty"));

            run();

            // The order of scripts inside one file follows the file system's listing.
            string head = "class A { \n    scripts[] = { \n";
            // Newlines vanish, so "a = 1;\nb = 2;\n" becomes "a = 1;b = 2;".
            string one = "        {\n            \"one\",\n            \"a = 1;b = 2;\"\n        }";
            // Each source quote becomes four, so hint "hi"; becomes hint """"hi"""";.
            string two = "        {\n            \"two\",\n            \"hint \"\"\"\"hi\"\"\"\";\"\n        }";
            string tail = "\n    };\n};";
            Assert.Equal(new[] { "Config_Scripts_A.hpp", "Config_Scripts_Empty.hpp" }, Directory.GetFiles(Path.Combine(root, "hpp")).Select(Path.GetFileName).Order());
            Assert.Contains(read("Config_Scripts_A.hpp"), new[] { head + one + ",\n" + two + tail, head + two + ",\n" + one + tail });
            // An empty folder has no space after the opening brace, unlike A.
            Assert.Equal("class Empty { \n    scripts[] = {\n    };\n};", read("Config_Scripts_Empty.hpp"));
        }

        [Fact]
        public void ClearsTargetFolderAndTakesPrefix()
        {
            write("hpp/stale.hpp", "old");
            write("hpp/Old/old.hpp", "old");
            write("src/X/x.sqf", "x = 1;");

            run("P_");

            // GetFileSystemEntries also lists folders, so this checks that both stale.hpp and Old
            // are gone and that P_ replaced the default prefix.
            Assert.Equal(new[] { Path.Combine(root, "hpp", "P_X.hpp") }, Directory.GetFileSystemEntries(Path.Combine(root, "hpp")));
        }

        [Fact]
        public void StripsCommentsCollapsesWhitespaceAndQuadruplesQuotes()
        {
            write("src/T/t.sqf", "/* block\n   comment */ a = 1; // line\n\tb  =   \"s\";\nx = 1; /* c */ y = 2; /* d */\nc = 3; // last\n");

            run();

            // Both kinds of comment are dropped, runs of blanks become one space, and line breaks
            // leave nothing, which gives ";x".
            Assert.Contains("\n            \" a = 1; b = \"\"\"\"s\"\"\"\";x = 1; y = 2; c = 3; \"\n", read("Config_Scripts_T.hpp"));
        }
    }
}
