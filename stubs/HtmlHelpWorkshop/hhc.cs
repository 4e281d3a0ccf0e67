// Stand-in for HTML Help Workshop's hhc.exe, written from BucketSpade's call: hhc.exe "<project>.hhp".
// Reads the project's [OPTIONS] and [FILES] and packs the contents file, the index file and the
// listed pages, relative to the project's folder, into the Compiled file. A zip archive stands in
// for the CHM format.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Stubs {
    class Hhc {
        static int Main(string[] args) {
            try {
                string folder = Path.GetDirectoryName(Path.GetFullPath(args[0]));
                Dictionary<string, string> options = new Dictionary<string, string>();
                List<string> files = new List<string>();
                string section = "";
                foreach(string line in File.ReadAllLines(args[0]).Select(l => l.Trim()).Where(l => l.Length > 0)) {
                    if(line.StartsWith("[")) {
                        section = line;
                    }
                    else if(section == "[FILES]") {
                        files.Add(line);
                    }
                    else if(section == "[OPTIONS]") {
                        options[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
                    }
                }
                files.InsertRange(0, new[] { options["Contents file"], options["Index file"] });
                string compiled = Path.Combine(folder, options["Compiled file"]);
                File.Delete(compiled);
                using(ZipArchive archive = ZipFile.Open(compiled, ZipArchiveMode.Create)) {
                    foreach(string file in files) {
                        archive.CreateEntryFromFile(Path.Combine(folder, file), file);
                    }
                }
                Console.WriteLine("Info: compiled " + files.Count + " files into " + compiled);
                return 0;
            }
            catch(Exception ex) {
                Console.WriteLine("Error: " + ex.Message);
                return 1;
            }
        }
    }
}
