/*
 * Drives BucketSpade end to end against the Sandcastle and HTML Help Workshop stubs under the
 * repository root, then checks its console output and the files left in the documented assembly's
 * folder. Each test gets its own temporary folder. Library fills it with an mcs-built assembly and
 * its XML documentation, and Run fills it with a copy of BucketSpade.exe and a rewritten config.
 * Files and Entry read the results back, and Entry opens the help file as a zip archive, as the
 * hhc stub writes it. Three of the tests also check that a failed run leaves no help file beside
 * the assembly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace BucketAndSpade.Tests {
    /// <summary>
    /// Runs the built BucketSpade.exe as a user would: under mono with MONO_IOMAP=all, from a copy
    /// in the test's own folder with a BucketSpade.exe.config holding the test's settings.
    /// </summary>
    public class JobTests : IDisposable {
        static readonly string Root = FindRoot(AppContext.BaseDirectory);
        static readonly string Sandcastle = Path.Combine(Root, "stubs", "Sandcastle");
        static readonly string HtmlHelpWorkshop = Path.Combine(Root, "stubs", "HtmlHelpWorkshop");
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets a fresh folder, and Dispose
        /// deletes it with everything in it.
        /// </summary>
        readonly string folder = Directory.CreateTempSubdirectory("bucketspade").FullName;

        public void Dispose() {
            Directory.Delete(folder, true);
        }

        static string FindRoot(string path) {
            // Walks up from the test binaries until a folder holds stubs. The trailing slash must
            // go first, because GetDirectoryName of "a/b/" gives "a/b" and would never climb.
            return Directory.Exists(Path.Combine(path, "stubs")) ? path : FindRoot(Path.GetDirectoryName(path.TrimEnd('/')));
        }

        /// <summary>
        /// Runs BucketSpade under mono with MONO_IOMAP=all and the given settings, and returns what
        /// it printed.
        /// </summary>
        string Run(string sandcastle, string htmlHelpWorkshop, bool verbose, params string[] args) {
            string built = Path.Combine(Root, "src", "bin", "Debug", "net48", "BucketSpade.exe");
            string exe = Path.Combine(folder, "BucketSpade.exe");
            // Overwrites the copy, because a test may call Run more than once.
            File.Copy(built, exe, true);
            // The config is reloaded from the built copy each time, so one run's settings never
            // carry into the next.
            XDocument config = XDocument.Load(built + ".config");
            foreach(XElement setting in config.Descendants("setting")) {
                string name = (string)setting.Attribute("name");
                // Every setting other than the two paths gets the verbose flag, written as "True"
                // or "False".
                setting.Element("value").Value = name == "SandcastlePath" ? sandcastle : name == "HtmlHelpWorkshopPath" ? htmlHelpWorkshop : verbose.ToString();
            }
            config.Save(exe + ".config");
            ProcessStartInfo start = new ProcessStartInfo("mono", new[] { exe }.Concat(args)) { RedirectStandardOutput = true, RedirectStandardError = true };
            start.Environment["MONO_IOMAP"] = "all";
            using(Process process = Process.Start(start)) {
                // Standard output comes first, then standard error, so a check can match either
                // stream. EndsWith("Done!\n") also needs standard error to be empty.
                return process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
            }
        }

        string Run(params string[] args) {
            return Run(Sandcastle, HtmlHelpWorkshop, false, args);
        }

        /// <summary>
        /// Compiles with mcs a small documented library, with two types and one member without a
        /// summary, into lib/ and returns its path.
        /// </summary>
        string Library(string name) {
            string source = Path.Combine(folder, "lib.cs");
            File.WriteAllText(source, """
                namespace MyLib {
                    /// <summary>Digs in the sand.</summary>
                    public static class Spade {
                        /// <summary>Digs a hole of the given depth.</summary>
                        public static void Dig(int depth) {}
                        public static int Depth;
                    }
                    /// <summary>Holds the sand.</summary>
                    public interface IBucket {}
                }
                """);
            string lib = Directory.CreateDirectory(Path.Combine(folder, "lib")).FullName;
            string dll = Path.Combine(lib, name + ".dll");
            // Waiting for mcs ensures the dll and its same-named XML file exist before a test runs
            // BucketSpade on them. The result of mcs is not checked.
            Process.Start("mcs", new[] { "-target:library", "-doc:" + Path.ChangeExtension(dll, "xml"), "-out:" + dll, source }).WaitForExit();
            return dll;
        }

        static string[] Files(string path) {
            // The ordinal order makes the expected arrays fixed. For example, "My#Lib.dll" sorts
            // before "MySharpLib.chm" because '#' comes before 'S'.
            return Directory.GetFileSystemEntries(path).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal).ToArray();
        }

        /// <summary>
        /// The text of one file in a compiled help file.
        /// </summary>
        static string Entry(string chm, string name) {
            // A missing entry makes GetEntry return null, so the test fails on Open.
            using(ZipArchive archive = ZipFile.OpenRead(chm))
            using(StreamReader reader = new StreamReader(archive.GetEntry(name).Open())) {
                return reader.ReadToEnd();
            }
        }

        [Fact]
        public void NoArgumentOrThreePrintNameVersionAndUsage() {
            // The usage text is expected with no arguments and with three.
            string usage = "BucketSpade 1.0.0.0\nUsage: BucketSpade assembly.dll [presentation]\n";
            Assert.Equal(usage, Run());
            Assert.Equal(usage, Run("a.dll", "vs2005", "extra"));
        }

        [Fact]
        public void DocumentsAnAssemblyIntoAHelpFileBesideIt() {
            string dll = Library("My#Lib");
            string lib = Path.GetDirectoryName(dll);
            // A help file left from an earlier run must be replaced, not cause a failure.
            File.WriteAllText(Path.Combine(lib, "MySharpLib.chm"), "help file from an earlier run");
            Assert.EndsWith("Done!\n", Run(dll));
            // The help file's name spells '#' as "Sharp". Apart from it, only the dll and its
            // documentation remain, so no working files are left beside the assembly.
            Assert.Equal(new[] { "My#Lib.dll", "My#Lib.xml", "MySharpLib.chm" }, Files(lib));
            string chm = Path.Combine(lib, "MySharpLib.chm");
            Assert.Contains("Digs in the sand.", Entry(chm, "html/T_MyLib.Spade.htm"));
            Assert.Contains("Holds the sand.", Entry(chm, "html/T_MyLib.IBucket.htm"));
            Assert.Contains("Digs a hole of the given depth.", Entry(chm, "html/M_MyLib.Spade.Dig_System.Int32_.htm"));
            // Depth has no summary, so its page is checked only for its name.
            Assert.Contains("Spade.Depth", Entry(chm, "html/F_MyLib.Spade.Depth.htm"));
            // The contents file and the index file inside the help file must both list every type
            // and member.
            foreach(string list in new[] { "test.hhc", "test.hhk" }) {
                foreach(string name in new[] { "Spade", "IBucket", "Spade.Dig", "Spade.Depth" }) {
                    Assert.Contains("value=\"" + name + "\"", Entry(chm, list));
                }
            }
        }

        [Fact]
        public void DocumentationNamedCommentsInAnyCaseIsUsedInPlaceAndKept() {
            string lib = Path.GetDirectoryName(Library("Comments"));
            Assert.EndsWith("Done!\n", Run(Path.Combine(lib, "Comments.dll")));
            // The documentation file keeps the name Comments.xml and stays in the folder after the
            // run.
            Assert.Equal(new[] { "Comments.chm", "Comments.dll", "Comments.xml" }, Files(lib));
        }

        [Fact]
        public void MissingAssemblyOrDocumentationStopsTheRunBeforeWriting() {
            string dll = Library("My#Lib");
            string lib = Path.GetDirectoryName(dll);
            // The error names the full path of the assembly that was asked for.
            Assert.Contains("Could not find assembly '" + Path.Combine(lib, "Other.dll") + "'.", Run(Path.Combine(lib, "Other.dll")));
            File.Delete(Path.Combine(lib, "My#Lib.xml"));
            Assert.Contains("Could not find assembly's XML documentation", Run(dll));
            // Neither failed run wrote a help file.
            Assert.Equal(new[] { "My#Lib.dll" }, Files(lib));
        }

        [Fact]
        public void PresentationChoosesHowPagesLook() {
            string dll = Library("My#Lib");
            string lib = Path.GetDirectoryName(dll);
            Assert.EndsWith("Done!\n", Run(dll, "prototype"));
            string page = Entry(Path.Combine(lib, "MySharpLib.chm"), "html/T_MyLib.Spade.htm");
            Assert.Contains("Digs in the sand.", page);
            Assert.Contains("Georgia", page);
            // The help file is removed so that the file list below shows the failing run wrote
            // nothing.
            File.Delete(Path.Combine(lib, "MySharpLib.chm"));
            Assert.Contains("Couldn't find copyOutput.bat", Run(dll, "nosuch"));
            Assert.Equal(new[] { "My#Lib.dll", "My#Lib.xml" }, Files(lib));
        }

        [Fact]
        public void MissingInstallationStopsTheRunBeforeWriting() {
            string dll = Library("My#Lib");
            string lib = Path.GetDirectoryName(dll);
            // The Sandcastle path points to a folder that does not exist.
            Assert.Contains("Could not find Sandcastle's path.", Run(Path.Combine(folder, "nosuch"), HtmlHelpWorkshop, false, dll));
            // The assembly's own folder stands in for HTML Help Workshop, and it holds no hhc.exe.
            Assert.Contains("Couldn't find hhc.exe", Run(Sandcastle, lib, false, dll));
            Assert.Equal(new[] { "My#Lib.dll", "My#Lib.xml" }, Files(lib));
        }

        [Fact]
        public void VerboseShowsEveryToolLineOtherwiseOnlyWarningsAndErrors() {
            string dll = Library("My#Lib");
            string quiet = Run(dll);
            // Depth has no summary, so its warning shows even without verbose.
            Assert.Contains("Warn: no documentation comment for F:MyLib.Spade.Depth", quiet);
            Assert.DoesNotContain("Info:", quiet);
            // The help file is removed so that the verbose run starts from the same folder
            // contents as the quiet one.
            File.Delete(Path.Combine(Path.GetDirectoryName(dll), "MySharpLib.chm"));
            Assert.Contains("Info:", Run(Sandcastle, HtmlHelpWorkshop, true, dll));
        }
    }
}
