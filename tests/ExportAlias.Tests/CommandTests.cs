using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Rhino;
using Rhino.Commands;
using Rhino.PlugIns;
using Xunit;

namespace ExportAlias.Tests
{
    /// <summary>
    /// Runs the commands as the start program does: the plug-in loaded from the tests' output, each
    /// command by its command line. One class, so the tests run one at a time: they share the open
    /// model and the temporary file.
    /// </summary>
    public class CommandTests
    {
        /// <summary>
        /// The plug-in is copied beside the test assembly, which is where the start program also
        /// looks for *.rhp files.
        /// </summary>
        static readonly string rhp = Path.Combine(AppContext.BaseDirectory, "ExportAlias.rhp");
        static readonly string tempFile = Path.GetTempPath() + "rhtoal.3dm";
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own empty directory.
        /// </summary>
        readonly string dir = Directory.CreateTempSubdirectory().FullName;
        readonly StringWriter output = new StringWriter();

        static CommandTests()
        {
            // Loading registers each command by its EnglishName in Command.Registered, which
            // RunScript looks commands up in.
            PlugIn.LoadPlugIn(rhp);
        }

        public CommandTests()
        {
            Console.SetOut(output);
            // An empty reader makes any prompt read null, which cancels instead of waiting on the
            // real console.
            Console.SetIn(new StringReader(""));
        }

        RhinoDoc Open(params string[] model)
        {
            // The lines use the format RhinoDoc.Open parses, and opening also makes this document
            // the one RunScript acts on.
            File.WriteAllLines(dir + "/model.3dm", model);
            return RhinoDoc.Open(dir + "/model.3dm");
        }

        static Result Run(string commandLine)
        {
            RhinoApp.RunScript(commandLine);
            // An unknown command name leaves the previous command's result here unchanged.
            return Command.LastCommandResult;
        }

        static string[] Objects(RhinoDoc doc)
        {
            return doc.Objects.Select(o => o.ToString()).ToArray();
        }

        [Fact]
        public void ExportAsWireWritesTheWholeModel()
        {
            // The model expects the six-face rigid Brep to become deformable and the one-face Brep
            // to stay rigid, while the SubD stays a SubD. The file gets one more line: the SubD as
            // a deformable four-face Brep.
            RhinoDoc doc = Open("Brep 6 rigid", "Brep 1 rigid selected", "SubD 4", "Brep 3 deformable");
            string[] model = { "Brep 6 deformable", "Brep 1 rigid selected", "SubD 4", "Brep 3 deformable" };
            string[] written = model.Append("Brep 4 deformable").ToArray();

            Assert.Equal(Result.Success, Run("-DS_ExportAsWire " + dir + "/a.wire"));
            Assert.Contains("Saved as " + dir + "/a.wire", output.ToString());
            Assert.Equal(written, File.ReadAllLines(dir + "/a.wire"));
            Assert.Equal(model, Objects(doc));
            Assert.False(File.Exists(tempFile));

            // With no '-' and no rest of line, the name is read from input, and a name with no
            // extension is saved with .wire.
            Console.SetIn(new StringReader(dir + "/b\n"));
            Assert.Equal(Result.Success, Run("DS_ExportAsWire"));
            Assert.Equal(written, File.ReadAllLines(dir + "/b.wire"));
        }

        [Fact]
        public void ExportAsWireCancelsOnAnEmptyAnswer()
        {
            RhinoDoc doc = Open("Brep 6 rigid");
            // The first run reads the empty line. The second run finds the input at its end and
            // reads null, so both cancel.
            Console.SetIn(new StringReader("\n"));

            Assert.Equal(Result.Cancel, Run("DS_ExportAsWire"));
            Assert.Equal(Result.Cancel, Run("-DS_ExportAsWire"));
            Assert.Empty(Directory.GetFiles(dir, "*.wire"));
            Assert.Equal(new[] { "Brep 6 rigid" }, Objects(doc));
        }

        [Fact]
        public void ExportAsWireFailsWhenTheConverterFails()
        {
            RhinoDoc doc = Open("Brep 6 rigid", "SubD 4");

            // The subdirectory does not exist, so the write fails. The six-face Brep stays
            // deformable in the model afterwards.
            Assert.Equal(Result.Failure, Run("-DS_ExportAsWire " + dir + "/missing/c.wire"));
            Assert.Contains("Unknown Error", output.ToString());
            Assert.False(File.Exists(dir + "/missing/c.wire"));
            Assert.False(File.Exists(tempFile));
            Assert.Equal(new[] { "Brep 6 deformable", "SubD 4" }, Objects(doc));
        }

        [Fact]
        public void ExportActiveAsWireWritesTheSelectionOnly()
        {
            RhinoDoc doc = Open("Brep 6 rigid selected", "Brep 2 rigid", "SubD 4 selected", "SubD 9");

            Assert.Equal(Result.Success, Run("-DS_ExportActiveAsWire " + dir + "/sel.wire"));
            Assert.Contains("Saved as " + dir + "/sel.wire", output.ToString());
            // Only selected objects are written, and the converted SubD is added after them,
            // marked selected.
            Assert.Equal(new[] { "Brep 6 deformable selected", "SubD 4 selected", "Brep 4 deformable selected" }, File.ReadAllLines(dir + "/sel.wire"));
            Assert.Equal(new[] { "Brep 6 deformable selected", "Brep 2 rigid", "SubD 4 selected", "SubD 9" }, Objects(doc));
        }

        [Fact]
        public void ExportActiveAsWireCancelsWithNothingSelected()
        {
            RhinoDoc doc = Open("Brep 6 rigid", "SubD 4");

            Assert.Equal(Result.Cancel, Run("-DS_ExportActiveAsWire " + dir + "/sel.wire"));
            Assert.Contains("No objects selected!", output.ToString());
            Assert.Contains("Contoso Design: Nothing to Save!", output.ToString());
            Assert.Empty(Directory.GetFiles(dir, "*.wire"));
            Assert.Equal(new[] { "Brep 6 rigid", "SubD 4" }, Objects(doc));
        }

        [Fact]
        public void RunDSGivesMinusOneWhenNoConverterStarts()
        {
            // LoadFrom with the same path gives back the assembly already loaded, and its static
            // RunDS is called directly.
            MethodInfo runDS = Assembly.LoadFrom(rhp).GetType("ExportAlias.ProcessHelper").GetMethod("RunDS");

            Assert.Equal(-1, runDS.Invoke(null, new object[] { "", "" }));
            Assert.Equal(-1, runDS.Invoke(null, new object[] { dir + "/3DMToAl.exe", "" }));
        }
    }
}
