// Stand-in for Sandcastle's BuildAssembler.exe, written from BucketSpade's call:
// BuildAssembler.exe /config:"<sandcastle.config>" "<manifest.xml>", run in the assembly's folder.
// For each topic of the manifest it takes the api from the reflection file and the comment of the
// same name from the comments file, renders the page with the config's stylesheet and saves it as
// <file>.htm in the config's output folder.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Xsl;

namespace Stubs {
    class BuildAssembler {
        static int Main(string[] args) {
            try {
                string configPath = args.First(a => a.StartsWith("/config:")).Substring(8);
                XElement config = XElement.Load(configPath);
                Func<string, string> setting = name => config.Element(name).Attribute("path").Value;
                XElement[] apis = XDocument.Load(setting("reflection")).Descendants("api").ToArray();
                ILookup<string, XElement> byId = apis.ToLookup(a => (string)a.Attribute("id"));
                ILookup<string, XElement> children = apis.ToLookup(a => (string)a.Attribute("parent"));
                ILookup<string, XElement> comments = XDocument.Load(setting("comments")).Descendants("member").ToLookup(m => (string)m.Attribute("name"));
                XslCompiledTransform page = new XslCompiledTransform();
                page.Load(Path.Combine(Path.GetDirectoryName(configPath), setting("transform")));
                string folder = setting("output");
                int count = 0;
                foreach(XElement topic in XDocument.Load(args.First(a => !a.StartsWith("/config:"))).Descendants("topic")) {
                    string id = (string)topic.Attribute("id");
                    XElement api = byId[id].First();
                    XElement comment = comments[id].FirstOrDefault();
                    // Namespaces and added topics such as all-members pages have no comment of their own.
                    if(comment == null && id.Length > 1 && id[1] == ':' && "TMPFE".IndexOf(id[0]) >= 0) {
                        Console.WriteLine("Warn: no documentation comment for " + id);
                    }
                    using(Stream result = File.Create(Path.Combine(folder, (string)api.Attribute("file") + ".htm"))) {
                        page.Transform(new XDocument(new XElement("topic", api, comment, new XElement("children", children[id]))).CreateReader(), null, result);
                    }
                    count++;
                }
                Console.WriteLine("Info: built " + count + " topics in " + folder);
                return 0;
            }
            catch(Exception ex) {
                Console.WriteLine("Error: " + ex.Message);
                return 1;
            }
        }
    }
}
