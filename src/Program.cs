using System;
using System.Diagnostics;
using System.IO;
 
namespace BucketAndSpade {
    class Program {
        // This script depends on Sandcastle and HTML Help Workshop.
        // Edit the Settings.settings file to point to your installations.
 
        static string XslTransformPath;
        static string MRefBuilderPath;
        static string BuildAssemblerPath;
 
        static void Main(string[] args) {
            var ExecutingAssembly = System.Reflection.Assembly.GetExecutingAssembly().GetName();
            Console.WriteLine(ExecutingAssembly.Name + " " + ExecutingAssembly.Version);
 
            // One argument is required and a second is optional. Any other count prints usage and
            // exits.
            if(args.Length < 1 || args.Length > 2) {
                Console.WriteLine("Usage: BucketSpade assembly.dll [presentation]");
                return;
            }
 
            // "vs2005" is used when no presentation is given. The name selects the Presentation
            // subfolder for both copyOutput.bat and sandcastle.config.
            string presentation = "vs2005";
 
            if(args.Length > 1) {
                presentation = args[1];
            }
 
            if(!Directory.Exists(BucketAndSpade.Properties.Settings.Default.SandcastlePath)) {
                Console.WriteLine("Could not find Sandcastle's path.");
                return;
            }
 
            if(!Directory.Exists(BucketAndSpade.Properties.Settings.Default.HtmlHelpWorkshopPath)) {
                Console.WriteLine("Could not find HTML Help Workshop's path.");
                return;
            }
 
            // All tools and configuration files are checked before anything is written. A bad
            // setting therefore stops the run before files are touched.
            MRefBuilderPath = Path.Combine(BucketAndSpade.Properties.Settings.Default.SandcastlePath, @"ProductionTools\MRefBuilder.exe");
            if(!File.Exists(MRefBuilderPath)) {
                Console.WriteLine("Couldn't find MRefBuilder.exe");
                return;
            }
 
            XslTransformPath = Path.Combine(BucketAndSpade.Properties.Settings.Default.SandcastlePath, @"ProductionTools\XslTransform.exe");
            if(!File.Exists(XslTransformPath)) {
                Console.WriteLine("Couldn't find XslTransform.exe");
                return;
            }
 
            string strCopyOutput = Path.Combine(BucketAndSpade.Properties.Settings.Default.SandcastlePath, @"Presentation\" + presentation + @"\copyOutput.bat");
            if(!File.Exists(strCopyOutput)) {
                Console.WriteLine("Couldn't find copyOutput.bat");
                return;
            }
 
            BuildAssemblerPath = Path.Combine(BucketAndSpade.Properties.Settings.Default.SandcastlePath, @"ProductionTools\BuildAssembler.exe");
            if(!File.Exists(BuildAssemblerPath)) {
                Console.WriteLine("Couldn't find BuildAssembler.exe");
                return;
            }
 
            string strSandcastleConfig = Path.Combine(BucketAndSpade.Properties.Settings.Default.SandcastlePath, @"Presentation\" + presentation + @"\configuration\sandcastle.config");
            if(!File.Exists(strSandcastleConfig)) {
                Console.WriteLine("Couldn't find sandcastle.config");
                return;
            }
 
            string HtmlCompilerPath = Path.Combine(BucketAndSpade.Properties.Settings.Default.HtmlHelpWorkshopPath, "hhc.exe");
            if(!File.Exists(HtmlCompilerPath)) {
                Console.WriteLine("Couldn't find hhc.exe");
                return;
            }
 
            string strLibrary = Path.GetFullPath(args[0]);
	    // The documentation file is expected next to the assembly with the same base name, for
	    // example bin\Lib.dll gives bin\Lib.xml.
	    string strDocumentationFilename = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(args[0]), Path.GetFileNameWithoutExtension(args[0]) + ".xml"));
 
            if(!File.Exists(strLibrary)) {
                Console.WriteLine("Could not find assembly '" + strLibrary + "'.");
                return;
            }
 
            if(!File.Exists(strDocumentationFilename)) {
                Console.WriteLine("Could not find assembly's XML documentation '"
                    + strDocumentationFilename + "'.");
                return;
            }
 
            // This will copy the filename to comments.xml if it isn't already called that.
            bool deleteCommentsOnExit = false;
            // The name comparison ignores case, so "Comments.XML" is used in place. Any existing
            // comments.xml beside the assembly is replaced by the copy.
            if(Path.GetFileName(strDocumentationFilename).ToLowerInvariant() != "comments.xml") {
                string strDocumentationSourceFile = strDocumentationFilename;
                strDocumentationFilename = Path.Combine(Path.GetDirectoryName(strDocumentationFilename), "comments.xml");
                try {
                    if(File.Exists(strDocumentationFilename))
                        File.Delete(strDocumentationFilename);
                    File.Copy(strDocumentationSourceFile, strDocumentationFilename);
                    // The flag is set only after the copy succeeds. If the copy fails, no cleanup
                    // removes a file this run did not create.
                    deleteCommentsOnExit = true;
                }
                catch(Exception ex) {
                    Console.WriteLine("Couldn't create comments.xml: " + ex.Message);
                    return;
                }
            }
 
            string OutputDirectory = Path.GetDirectoryName(strLibrary);
            if(!Directory.Exists(OutputDirectory)) {
                Console.WriteLine("Error finding output directory.");
                return;
            }
 
            Console.WriteLine("Creating Output Directory Structure...");
 
            // Some of the Process execution operations fail if this isn't the current directory,
            // no idea what that's all about. :/
            Directory.SetCurrentDirectory(OutputDirectory);
 
            // copyOutput.bat runs with the output directory as its working directory, so it lays
            // out the Output folder next to the assembly. Its exit code is not checked.
            ExecuteCommandLineTool(strCopyOutput, "", false);
 
            Console.WriteLine("Performing Reflection...");
 
            string XmlMerged = Path.Combine(OutputDirectory, "reflection.org");
            // A nonzero exit from any step returns at once. Intermediate files and a copied
            // comments.xml are left in place.
            if(ExecuteCommandLineTool(
                MRefBuilderPath,
                String.Format("\"{0}\" /out:\"{1}\"",
                    strLibrary,
                    XmlMerged
                )
            ) != 0) return;
 
            // The current directory is set to the output directory again before the transform
            // chain, so every later step starts from the same place.
            Directory.SetCurrentDirectory(OutputDirectory);
 
            Console.WriteLine("Transforming Reflection...");
 
            string XmlExtraApi = Path.Combine(OutputDirectory, "reflection.xml");
            if(!XslTransform(
                XmlMerged,
                XmlExtraApi,
                Path.Combine(BucketAndSpade.Properties.Settings.Default.SandcastlePath, @"ProductionTransforms\ApplyVSDocModel.xsl"),
		Path.Combine(BucketAndSpade.Properties.Settings.Default.SandcastlePath, @"ProductionTransforms\AddFriendlyFilenames.xsl")
            )) return;
 
            Console.WriteLine("Creating Topic Manifest...");
 
            string FileManifest = Path.Combine(OutputDirectory, "manifest.xml");
            // Every later transform except the contents step reads reflection.xml. It therefore
            // has to exist before the manifest, project, TOC and index are made.
            if(!XslTransform(
                XmlExtraApi,
                FileManifest,
                Path.Combine(BucketAndSpade.Properties.Settings.Default.SandcastlePath, @"ProductionTransforms\ReflectionToManifest.xsl")
            )) return;
 
            Console.WriteLine("Generating HTML Output...");
 
            if(ExecuteCommandLineTool(
                BuildAssemblerPath,
                String.Format("/config:\"{0}\" \"{1}\"",
                    strSandcastleConfig,
                    FileManifest
                ),
                false
            ) != 0) return;
 
            Console.WriteLine("Creating HTML Help Project...");
 
            // The help project, contents and index are all named test.* inside Output. hhc
            // therefore produces Output\test.chm, which is renamed later.
            string FileHtmlHelpProject = Path.Combine(OutputDirectory, Path.Combine("Output", "test.hhp"));
            if(!XslTransform(
                XmlExtraApi,
                FileHtmlHelpProject,
                Path.Combine(BucketAndSpade.Properties.Settings.Default.SandcastlePath, @"ProductionTransforms\ReflectionToChmProject.xsl")
            )) return;
 
            Console.WriteLine("Creating Table of Contents...");
 
            string FileNormTocXML = Path.Combine(OutputDirectory, "toc.xml");
            if(!XslTransform(
                XmlExtraApi,
                FileNormTocXML,
                Path.Combine(BucketAndSpade.Properties.Settings.Default.SandcastlePath, @"ProductionTransforms\createvstoc.xsl")
            )) return;
 
            Console.WriteLine("Generating HTML Help Project Contents...");
 
            // The contents file is built from toc.xml, not from reflection.xml, so the table of
            // contents must be generated first.
            string FileContentsHHC = Path.Combine(OutputDirectory, Path.Combine("Output", "test.hhc"));
            if(!XslTransform(
                FileNormTocXML,
                FileContentsHHC,
                Path.Combine(BucketAndSpade.Properties.Settings.Default.SandcastlePath, @"ProductionTransforms\TocToChmContents.xsl")
            )) return;
 
            Console.WriteLine("Generating HTML Help Project Index...");
 
            string FileHtmlHelpIndex = Path.Combine(OutputDirectory, Path.Combine("Output", "test.hhk"));
            if(!XslTransform(
                XmlExtraApi,
                FileHtmlHelpIndex,
                Path.Combine(BucketAndSpade.Properties.Settings.Default.SandcastlePath, @"ProductionTransforms\ReflectionToChmIndex.xsl")
            )) return;
 
            Console.WriteLine("Compiling HTML Help...");
            // The compiler's exit code is not examined, so cleanup and the rename always follow.
            ExecuteCommandLineTool(HtmlCompilerPath, String.Format("\"{0}\"", FileHtmlHelpProject));
 
            SafeDeleteFile(FileHtmlHelpProject);
            SafeDeleteFile(FileContentsHHC);
            SafeDeleteFile(FileHtmlHelpIndex);
            SafeDeleteFile(XmlMerged);
            SafeDeleteFile(XmlExtraApi);
            SafeDeleteFile(FileNormTocXML);
            SafeDeleteFile(FileManifest);
            // The final name comes from the assembly's base name, with "#" replaced by "Sharp".
            // For example, "My#Lib.dll" becomes "MySharpLib.chm" in the output directory.
            // A help file left there by an earlier run is replaced.
            SafeMove(Path.Combine(OutputDirectory, Path.Combine("Output", "test.chm")), Path.Combine(OutputDirectory, Path.GetFileNameWithoutExtension(strLibrary).Replace("#","Sharp") + ".chm"));
 
            // The Output folder is deleted only after the move, so the compiled file is saved
            // first.
            SafeDeleteDirectory(Path.Combine(OutputDirectory, "Output"));
            SafeDeleteDirectory(Path.Combine(OutputDirectory, "Intellisense"));
            if(deleteCommentsOnExit) {
                SafeDeleteFile(strDocumentationFilename);
            }
            Console.WriteLine("Done!");
        }
 
        /// <summary>
        /// Deletes files without throwing an error.
        /// </summary>
        /// <param name="filename"></param>
        static void SafeDeleteFile(string filename) {
            // File.Delete does not throw for a missing file. Only failures such as locks or
            // permissions are reported.
            try {
                File.Delete(filename);
            }
            catch(Exception ex) {
                Console.WriteLine("Couldn't delete file: " + ex.Message);
            }
        }
 
        /// <summary>
        /// Deletes directories without throwing an error.
        /// </summary>
        /// <param name="path"></param>
        static void SafeDeleteDirectory(string path) {
            try {
                // The delete is recursive, so everything under the folder goes, including any
                // generated HTML.
                Directory.Delete(path, true);
            }
            catch(Exception ex) {
                Console.WriteLine("Couldn't delete directory: " + ex.Message);
            }
        }
 
        /// <summary>
        /// Moves files around without throwing an error.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        static void SafeMove(string source, string destination) {
            try {
                // File.Move can't replace an existing file, so the source is copied over it and
                // then deleted. A missing source leaves the destination as it was.
                File.Copy(source, destination, true);
                File.Delete(source);
            }
            catch(Exception ex) {
                Console.WriteLine("Couldn't move file: " + ex.Message);
            }
        }
 
        /// <summary>
        /// Performs XslTransform on a file.
        /// </summary>
        /// <param name="input">The file to be transformed.</param>
        /// <param name="output">The file to write the transformation to.</param>
        /// <param name="xslFile">The path to the XSL file.</param>
        static bool XslTransform(string input, string output, string xslFile) {
            return ExecuteCommandLineTool(
                XslTransformPath,
                String.Format("/xsl:\"{0}\" \"{1}\" /out:\"{2}\"",
                    xslFile,
                    input,
                    output
                ),
                false
            ) == 0;
        }
 
        /// <summary>
        /// Performs XslTransform on a file.
        /// </summary>
        /// <param name="input">The file to be transformed.</param>
        /// <param name="output">The file to write the transformation to.</param>
        /// <param name="xslFile1">The path to the first XSL file.</param>
        /// <param name="xslFile2">The path to the second XSL file.</param>
        static bool XslTransform(string input, string output, string xslFile1, string xslFile2) {
            // The first stylesheet is applied before the second, and both run over one input in a
            // single XslTransform call. IncludeAllMembersTopic=true is passed as a stylesheet
            // argument to every transform in the chain.
            return ExecuteCommandLineTool(
                XslTransformPath,
                String.Format("/xsl:\"{0}\" \"{2}\" /xsl:\"{1}\" /out:\"{3}\""+ 
		   " /arg:IncludeAllMembersTopic=true",
                    xslFile1,
                    xslFile2,
                    input,
                    output
                ),
                false
            ) == 0;
        }
 
        /// <summary>
        /// Executes a command line tool and sets the working directory
        /// to the EXE's working directory.
        /// </summary>
        /// <param name="path">The path to the program.</param>
        /// <param name="arguments">The command line args to pass it.</param>
        static int ExecuteCommandLineTool(string path, string arguments) {
            // This overload runs the tool from its own install folder. The three-argument form
            // with false leaves it in the current directory, which Main has set to the output
            // directory.
            return ExecuteCommandLineTool(path, arguments, true);
        }
 
        /// <summary>
        /// Executes a command line tool.
        /// </summary>
        /// <param name="path">The path to the program.</param>
        /// <param name="arguments">The command line args to pass it.</param>
        /// <param name="setWorkingDirectory">Whether or not the working directory
        /// should be changed to the exe's root.</param>
        static int ExecuteCommandLineTool(string path, string arguments, bool setWorkingDirectory) {
            // Verbose is read once per tool run, so a change only applies to later runs.
            bool Verbose = BucketAndSpade.Properties.Settings.Default.Verbose;
            using(Process p = new Process()) {
                p.StartInfo.FileName = path;
                if(setWorkingDirectory)
                    p.StartInfo.WorkingDirectory = Path.GetDirectoryName(path);
                p.StartInfo.Arguments = arguments;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
 
                // This handler runs on background threads for both stdout and stderr, so lines
                // from the two streams may interleave. A null e.Data marks the end of a stream.
                // Outside verbose mode that end marker is filtered out, but in verbose mode it
                // prints as an empty line.
                DataReceivedEventHandler OutputHandler = delegate(object sender, DataReceivedEventArgs e) {
                    // Outside verbose mode only warnings and errors are shown.
                    string LowerCaseLine = (e.Data ?? "").ToLowerInvariant();
 
                    // The prefix match ignores case, so "WARN:" and "Error:" also pass. Lines that
                    // only contain these words further in are not shown.
                    if(!Verbose && e.Data != null &&
                            (LowerCaseLine.StartsWith("warn:") ||
                            LowerCaseLine.StartsWith("error:"))) {
                        Console.WriteLine(e.Data);
                    }
                    else if(Verbose) {
                        Console.WriteLine(e.Data);
                    }
                };
 
                p.OutputDataReceived += OutputHandler;
                p.ErrorDataReceived += OutputHandler;
 
                p.Start();
                // Both asynchronous reads must start before WaitForExit. If nothing drains the
                // redirected pipes, a tool that writes a lot of output would block and the wait
                // would never return.
                p.BeginOutputReadLine();
                p.BeginErrorReadLine();
                p.WaitForExit();
                // ExitCode is read inside the using block while the Process object is still alive.
                return p.ExitCode;
            }
        }
    }
}
