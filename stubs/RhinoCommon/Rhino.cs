// Stand-in for RhinoCommon, the SDK of Rhino (a CAD system that is not on these machines): the
// application, its open model, commands and plug-ins, as much as ExportAlias and the stand-in
// host program (stubs/Rhino) call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.Input.Custom;

namespace Rhino
{
    public static class RhinoApp
    {
        public static void WriteLine(string message)
        {
            Console.WriteLine(message);
        }

        public static void WriteLine(string format, params object[] args)
        {
            Console.WriteLine(format, args);
        }

        /// <summary>There is no window here whose messages need pumping.</summary>
        public static void Wait()
        {
        }

        /// <summary>
        /// Runs a command line "[-]Name [answer]" on the open model: Scripted with the '-', else
        /// Interactive; the rest of the line answers the command's first prompt.
        /// </summary>
        public static void RunScript(string script)
        {
            string[] words = script.Trim().Split(' ', 2);
            string name = words[0].TrimStart('-');
            if (!Command.Registered.TryGetValue(name, out Command command))
            {
                WriteLine("Unknown command: {0}", name);
                return;
            }
            CommandLine.Rest = words.Length > 1 ? words[1].Trim() : null;
            command.Run(RhinoDoc.ActiveDoc, words[0].StartsWith("-") ? RunMode.Scripted : RunMode.Interactive);
            CommandLine.Rest = null;
        }
    }

    /// <summary>
    /// The open model. Its file is text, one object a line:
    /// "Brep &lt;faces&gt; deformable|rigid [selected]" or "SubD &lt;faces&gt; [selected]".
    /// </summary>
    public class RhinoDoc
    {
        internal static RhinoDoc ActiveDoc { get; private set; }

        public ObjectTable Objects { get; } = new ObjectTable();

        /// <summary>Opens the model file, or an empty model when path is null.</summary>
        public static RhinoDoc Open(string path)
        {
            RhinoDoc doc = new RhinoDoc();
            foreach (string line in path == null ? new string[0] : File.ReadAllLines(path))
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                int faces = int.Parse(words[1]);
                Guid id = doc.Objects.Add(words[0] == "SubD" ? new SubD(faces) : new Brep(faces, words[2] == "deformable"));
                if (words.Contains("selected"))
                    doc.Objects.Select(new[] { id });
            }
            return ActiveDoc = doc;
        }

        public bool WriteFile(string path, FileWriteOptions options)
        {
            try
            {
                File.WriteAllLines(path, Objects.Where(o => o.Selected || !options.WriteSelectedObjectsOnly).Select(o => o.ToString()));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

namespace Rhino.Commands
{
    public enum Result
    {
        Success,
        Cancel,
        Failure
    }

    public enum RunMode
    {
        Interactive = 0,
        Scripted = 1
    }

    public abstract class Command
    {
        internal static readonly Dictionary<string, Command> Registered = new Dictionary<string, Command>();

        /// <summary>The Result of the command that ran last.</summary>
        public static Result LastCommandResult { get; private set; }

        public abstract string EnglishName { get; }

        protected abstract Result RunCommand(RhinoDoc doc, RunMode mode);

        internal void Run(RhinoDoc doc, RunMode mode)
        {
            LastCommandResult = RunCommand(doc, mode);
        }
    }
}

namespace Rhino.PlugIns
{
    public abstract class PlugIn
    {
        static readonly Dictionary<string, string> paths = new Dictionary<string, string>();

        /// <summary>The path of the loaded plug-in assembly with that name.</summary>
        public static string PathFromName(string pluginName)
        {
            return paths[pluginName];
        }

        /// <summary>
        /// Loads a plug-in assembly as Rhino does: creates its PlugIn class and each of its Command
        /// classes, and registers the commands by their EnglishName.
        /// </summary>
        public static void LoadPlugIn(string path)
        {
            Assembly assembly = Assembly.LoadFrom(path);
            paths[assembly.GetName().Name] = path;
            foreach (Type type in assembly.GetTypes().Where(t => !t.IsAbstract))
            {
                if (typeof(PlugIn).IsAssignableFrom(type))
                    Activator.CreateInstance(type);
                if (typeof(Command).IsAssignableFrom(type))
                {
                    Command command = (Command)Activator.CreateInstance(type);
                    Command.Registered[command.EnglishName] = command;
                }
            }
        }
    }
}
