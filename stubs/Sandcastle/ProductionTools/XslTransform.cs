// Stand-in for Sandcastle's XslTransform.exe, written from BucketSpade's calls:
// XslTransform.exe /xsl:"<a>" "<input>" [/xsl:"<b>"] /out:"<output>" [/arg:name=value].
// Applies the stylesheets in order, the output of one the input of the next, with every /arg a
// parameter of each, and writes the last result to /out.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace Stubs {
    class XslTransform {
        static int Main(string[] args) {
            try {
                List<string> stylesheets = new List<string>();
                XsltArgumentList arguments = new XsltArgumentList();
                string input = null, output = null;
                foreach(string arg in args) {
                    if(arg.StartsWith("/xsl:")) {
                        stylesheets.Add(arg.Substring(5));
                    }
                    else if(arg.StartsWith("/out:")) {
                        output = arg.Substring(5);
                    }
                    else if(arg.StartsWith("/arg:")) {
                        string[] pair = arg.Substring(5).Split(new[] { '=' }, 2);
                        arguments.AddParam(pair[0], "", pair[1]);
                    }
                    else {
                        input = arg;
                    }
                }
                XPathDocument current = new XPathDocument(input);
                for(int i = 0; i < stylesheets.Count; i++) {
                    XslCompiledTransform transform = new XslCompiledTransform();
                    transform.Load(stylesheets[i]);
                    bool last = i == stylesheets.Count - 1;
                    using(Stream result = last ? (Stream)File.Create(output) : new MemoryStream()) {
                        transform.Transform(current, arguments, result);
                        if(!last) {
                            result.Position = 0;
                            current = new XPathDocument(result);
                        }
                    }
                }
                Console.WriteLine("Info: applied " + stylesheets.Count + " stylesheet(s) to " + input + ", wrote " + output);
                return 0;
            }
            catch(Exception ex) {
                Console.WriteLine("Error: " + ex.Message);
                return 1;
            }
        }
    }
}
