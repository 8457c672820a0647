// Stand-in for RhinoCommon's prompts and dialogs (Rhino, a CAD system, is not on these machines):
// each prompt takes the next answer, the rest of the command line, else a line of standard input;
// messages go to standard output.
using System;
using System.IO;
using Rhino.Commands;
using Rhino.Input.Custom;

namespace Rhino.Input.Custom
{
    internal static class CommandLine
    {
        /// <summary>What the command line holds after the command's name, if anything.</summary>
        internal static string Rest;

        internal static string NextAnswer(string prompt)
        {
            string answer = Rest;
            Rest = null;
            if (answer == null)
            {
                RhinoApp.WriteLine(prompt);
                answer = Console.ReadLine();
            }
            return answer;
        }
    }
}

namespace Rhino.Input
{
    public static class RhinoGet
    {
        /// <summary>An empty or missing answer cancels.</summary>
        public static Result GetString(string prompt, bool acceptNothing, ref string outputString)
        {
            string answer = CommandLine.NextAnswer(prompt);
            if (string.IsNullOrEmpty(answer))
                return Result.Cancel;
            outputString = answer;
            return Result.Success;
        }
    }
}

namespace Rhino.UI
{
    public enum ShowMessageButton
    {
        OK
    }

    public enum ShowMessageIcon
    {
        Warning
    }

    public static class Dialogs
    {
        public static void ShowMessage(string message, string title, ShowMessageButton buttons, ShowMessageIcon icon)
        {
            RhinoApp.WriteLine("{0}: {1}", title, message);
        }
    }

    public class SaveFileDialog
    {
        public string Filter { get; set; }
        public string DefaultExt { get; set; }
        public string FileName { get; set; }

        /// <summary>An empty or missing answer cancels; a name with no extension gets DefaultExt.</summary>
        public bool ShowSaveDialog()
        {
            string answer = CommandLine.NextAnswer("Save as");
            if (string.IsNullOrEmpty(answer))
                return false;
            FileName = Path.HasExtension(answer) ? answer : Path.ChangeExtension(answer, DefaultExt);
            return true;
        }
    }
}
